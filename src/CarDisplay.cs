using UnityEngine;

/// <summary>
/// The garage's car choice: autoLoadCarID is the car the garage opens on, currentCarID the car
/// last chosen to drive (both 0-based).
/// </summary>
public class CarDisplay : MonoBehaviour {

    public static int autoLoadCarID = 0;
    public static int currentCarID = 0;
}
