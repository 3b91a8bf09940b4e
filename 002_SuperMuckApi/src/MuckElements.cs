using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace SuperMuckApi
{
	/// <summary>
	/// Read-only shortcuts to the game's live mob, chest, resource and tree collections; every
	/// getter reads its manager singleton on each access.
	/// </summary>
	[HarmonyPatch]
	public static class MuckElements
    {
        public static Dictionary<int, Mob> HitableMobs { get {  return MobManager.Instance.mobs; } }
        public static Dictionary<int, Chest> Chests { get {  return ChestManager.Instance.chests; } }
		public static Dictionary<int, GameObject> HitableRocks { get {  return ResourceManager.Instance.list; } }
		
		/// <summary>
		/// FindObjectsOfType searches the scene on every call and returns a new array.
		/// </summary>
		public static HitableTree[] HitableTrees { get {  return Object.FindObjectsOfType<HitableTree>(); } }
	}
}
