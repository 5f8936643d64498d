using System;
using HarmonyLib;
using Mafi;
using Mafi.Base.Prototypes.Buildings;

namespace MinerStatueMOD
{
    /// <summary>
    /// Harmony patch: intercept StatueProto.Manager getter to redirect
    /// it to MinerStatueManager when called on a MinerStatueProto.
    /// </summary>
    internal static class StatueProtoManagerPatch
    {
        private const string HARMONY_ID = "com.evvanor.minerstatuemod.manager";
        private static bool s_patched;

        public static void ApplyPatches()
        {
            if (s_patched) return;
            try
            {
                var harmony = new Harmony(HARMONY_ID);
                var managerGet = AccessTools.Property(typeof(StatueProto), "Manager")?.GetGetMethod();
                harmony.Patch(managerGet, null, new HarmonyMethod(typeof(StatueProtoManagerPatch), nameof(Manager_Getter_Postfix)));
                s_patched = true;
                Log.Info("[MinerStatueMOD] Patched StatueProto.Manager getter (Postfix)");
            }
            catch (Exception ex)
            {
                Log.Error("[MinerStatueMOD] Failed to patch StatueProto.Manager: " + ex);
            }
        }

        /// <summary>
        /// Postfix: when the "this" object is a MinerStatueProto, override
        /// the returned Manager type to MinerStatueManager.
        /// </summary>
        private static void Manager_Getter_Postfix(StatueProto __instance, ref Option<Type> __result)
        {
            if (__instance is MinerStatueProto)
            {
                __result = typeof(MinerStatueManager);
            }
        }
    }
}
