/*
 * A serializable entry giving a state prefab's Resources path, a name, and whether the prefab is
 * instantiated up front.
 */
namespace NordeTix.Logic
{
	using System;

	[Serializable]
	public class GameStateData
	{
		public string prefabPath;

		public string stateName;

		public bool preload;

		public GameStateData(string path, string name)
		{
			this.prefabPath = path;
			this.stateName = name;
		}
	}
}
