/*
 * Redirects one prefab load to a different asset once any miner statue has been built.
 * ApplyPatches installs a Harmony prefix on AssetsDb.GetClonedPrefabOrEmptyGo. The prefix reads
 * the manager stored by SetManager and rewrites the prefabPath argument before the original method
 * runs, so the game loads the replacement prefab instead.
 */
using System;
using HarmonyLib;
using Mafi;
using Mafi.Unity;

namespace MinerStatueMOD;

/// <summary>
/// Harmony 补丁：当游戏加载预制件时，
/// 如果矿工雕像已建造，则将 Plane_4B Variant.prefab 的加载路径替换为 xian_y20.prefab。
/// </summary>
internal static class AirplaneModelSwapPatch {
  private const string HARMONY_ID = "com.evvanor.minerstatuemod.airplaneswap";

  private const string CARGOFLIGHT_PLANE_PREFAB = "Assets/CargoFlightMod/Plane_4B Variant.prefab";

  private const string NEW_PLANE_PREFAB = "Assets/MinerStatueMOD/xian_y20.prefab";

  /// <summary>
  /// Set only after Patch succeeds, so an exception leaves it false and a later ApplyPatches call
  /// tries again.
  /// </summary>
  private static bool s_patched;

  private static MinerStatueManager s_manager;

  public static void ApplyPatches() {
    if (s_patched) {
      return;
    }
    try {
      Harmony harmony = new Harmony(HARMONY_ID);
      var original = AccessTools.Method(typeof(AssetsDb), "GetClonedPrefabOrEmptyGo");
      var prefix = new HarmonyMethod(typeof(AirplaneModelSwapPatch), nameof(GetClonedPrefabOrEmptyGo_Prefix));
      harmony.Patch(original, prefix);
      s_patched = true;
      Log.Info("[MinerStatueMOD] Patched AssetsDb.GetClonedPrefabOrEmptyGo (Airplane model swap)");
    }
    catch (Exception ex) {
      Log.Error("[MinerStatueMOD] Failed to patch AssetsDb.GetClonedPrefabOrEmptyGo: " + ex);
    }
  }

  public static void SetManager(MinerStatueManager manager) {
    s_manager = manager;
  }

  /// <summary>
  /// Because prefabPath is passed by ref, the new value is what the original method receives. The
  /// prefix does nothing until SetManager has run. The comparison is ordinal, so a path that
  /// differs only in letter case is not swapped.
  /// </summary>
  private static void GetClonedPrefabOrEmptyGo_Prefix(ref string prefabPath) {
    if (s_manager == null || !s_manager.HasBuiltAnyStatue) {
      return;
    }
    if (string.Equals(prefabPath, CARGOFLIGHT_PLANE_PREFAB, StringComparison.Ordinal)) {
      prefabPath = NEW_PLANE_PREFAB;
      Log.Info("[MinerStatueMOD] Airplane model swapped: Plane_4B Variant -> xian_y20");
    }
  }
}
