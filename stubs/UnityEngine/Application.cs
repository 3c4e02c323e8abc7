// Stand-in for Unity's Application and AsyncOperation: LoadLevelAsync builds the level the host registered under
// that name once its progress has risen over a few frames. Part of the engine stand-in; Unity is not rebuilt.

namespace UnityEngine
{
	public static class Application
	{
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			op.levelName = levelName;
			if (!Runtime.levels.ContainsKey(levelName))
			{
				Debug.LogError("Level '" + levelName + "' couldn't be loaded because it has not been added to the build settings.");
				return op;
			}
			Runtime.loading = op;
			return op;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string levelName;
		internal float progressValue;

		public float progress { get { return progressValue; } }
	}
}
