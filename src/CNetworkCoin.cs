/*
 * Declares CNetworkCoin as a subclass of CObject that adds no members of its own.
 */
using UnityEngine;

public class CNetworkCoin : CObject {
}
