/*
 * Attaches the flame-colour behaviour to each miner statue's scene object when it is created.
 * ApplyPatches adds a Harmony postfix to LayoutEntityMbFactory.Create. The postfix checks that the
 * created object belongs to a Statue whose prototype is MinerStatueProto. It then adds a
 * MinerStatueFlameMb and hands it that statue.
 */
using System;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Unity.Entities;
using Mafi.Unity.Entities.Static;
using HarmonyLib;
using Mafi;
using UnityEngine;

namespace MinerStatueMOD;

internal static class FlameColorPatch {
  private const string HARMONY_ID = "com.evvanor.minerstatuemod.flamecolor";
  private static bool s_patched;
  public static void ApplyPatches() {
    if (s_patched) {
      return;
    }
    try {
      Harmony harmony = new Harmony(HARMONY_ID);
      var original = AccessTools.Method(typeof(LayoutEntityMbFactory), "Create");
      var postfix = new HarmonyMethod(typeof(FlameColorPatch), nameof(Create_Postfix));
      harmony.Patch(original, null, postfix);
      s_patched = true;
      Log.Info("[MinerStatueMOD] Patched LayoutEntityMbFactory.Create (FlameColor)");
    }
    catch (Exception ex) {
      Log.Error("[MinerStatueMOD] Failed to patch LayoutEntityMbFactory.Create: " + ex);
    }
  }

  /// <summary>
  /// Runs after the original Create, so __result is the finished object. Other statues and
  /// non-statue entities pass through unchanged. Any exception is logged instead of rethrown, so
  /// entity creation continues.
  /// </summary>
  private static void Create_Postfix(EntityMb __result) {
    try {
      if (__result == null || __result.gameObject == null) {
        return;
      }
      Statue statue = __result.Entity as Statue;
      if (statue == null || !(statue.Prototype is MinerStatueProto)) {
        return;
      }
      __result.gameObject.AddComponent<MinerStatueFlameMb>().Initialize(statue);
    }
    catch (Exception ex) {
      Log.Error("[MinerStatueMOD] FlameColorPatch.Create_Postfix error: " + ex);
    }
  }
}
