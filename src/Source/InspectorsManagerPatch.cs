/*
 * Replaces the global-effect row of the statue inspector with the bonus a miner statue grants.
 * ApplyPatches adds a postfix to BaseInspector<Statue>.Activate. When the inspector opens for a
 * miner statue the manager tracks, the postfix finds the row by its label text and empties it. It
 * fills the row with an icon display and a value display, then writes the statue's bonus name,
 * icon and percent. The new widgets are cached per inspector, so later activations only refresh
 * the values.
 */
using System;
using System.Collections.Generic;
using Mafi;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Localization;
using Mafi.Unity.Ui;
using Mafi.Unity.Ui.Inspectors;
using Mafi.Unity.UiToolkit;
using Mafi.Unity.UiToolkit.Component;
using Mafi.Unity.UiToolkit.Library;
using HarmonyLib;
using UnityEngine;
using Mafi.Unity.Ui.Library;
using Mafi.Unity.Ui.Library.Inspectors;
using Mafi.Core.Tr;
using System.Runtime.CompilerServices;

namespace MinerStatueMOD;

internal static class InspectorsManagerPatch {
  private const string HARMONY_ID = "com.evvanor.minerstatuemod.inspector";

  private static bool s_patched;

  private static MinerStatueManager s_manager;

  /// <summary>
  /// ConditionalWeakTable keys on the inspector without keeping it alive, so each inspector
  /// instance has its row rebuilt at most once.
  /// </summary>
  private static readonly ConditionalWeakTable<StatueInspector, BonusUi> s_bonusUis = new ConditionalWeakTable<StatueInspector, BonusUi>();

  public static void ApplyPatches() {
    if (s_patched) {
      return;
    }
    try {
      Harmony harmony = new Harmony(HARMONY_ID);
      System.Reflection.MethodInfo methodInfo = AccessTools.Method(typeof(BaseInspector<Statue>), "Activate", Type.EmptyTypes);
      if (methodInfo != null) {
        harmony.Patch(methodInfo, null, new HarmonyMethod(typeof(InspectorsManagerPatch), nameof(StatueInspector_Activate_Postfix)));
        Log.Info("[MinerStatueMOD] Patched StatueInspector.Activate (Postfix)");
      }

      else {
        Log.Warning("[MinerStatueMOD] Failed to find StatueInspector.Activate method");
      }
      // Set even when Activate was not found, so that case is not retried on later calls.
      s_patched = true;
      Log.Info("[MinerStatueMOD] InspectorsManagerPatch applied");
    }
    catch (Exception ex) {
      Log.Error("[MinerStatueMOD] Failed to apply InspectorsManagerPatch: " + ex);
    }
  }

  public static void SetManager(MinerStatueManager manager) {
    s_manager = manager;
  }

  private static void StatueInspector_Activate_Postfix(StatueInspector __instance) {
    try {
      if (s_manager == null) {
        return;
      }
      if (__instance == null) {
        return;
      }
      Statue entity = __instance.Entity;
      // GetBonusTypeForStatue returns -1 for statues missing from the manager's list, such as one
      // whose deconstruction has started. Those statues keep the inspector's normal row.
      if (!(entity?.Prototype is MinerStatueProto) || s_manager.GetBonusTypeForStatue(entity) < 0) {
        return;
      }
      // Nothing is cached when the row cannot be found, so the search runs again on the next
      // activation.
      if (!s_bonusUis.TryGetValue(__instance, out BonusUi ui)) {
        ui = TryReplaceGlobalEffectRow(__instance);
        if (ui == null) {
          return;
        }
        s_bonusUis.Add(__instance, ui);
      }
      ApplyBonus(ui, entity);
    }
    catch (Exception ex) {
      Log.Error("[MinerStatueMOD] StatueInspector_Activate_Postfix error: " + ex);
    }
  }

  private static BonusUi TryReplaceGlobalEffectRow(StatueInspector inspector) {
    Row row = findGlobalEffectRow(inspector.Body);
    if (row == null) {
      Log.Warning("[MinerStatueMOD] Could not find global effect row in StatueInspector");
      return null;
    }
    // Children are removed from the last to the first, so each removal does not shift the indexes
    // still to be visited.
    for (int i = row.ChildrenCount - 1; i >= 0; i--) {
      row[i]?.RemoveFromHierarchy();
    }
    BonusUi ui = new BonusUi {
      IconDisplay = new DisplayWithIcon(null).MinDigits(3),
      ValueDisplay = new Display().Large().MinDigits(3)
    };
    row.Add(ui.IconDisplay);
    row.Add(new VerticalDivider().MarginLeftRight(3.pt()));
    row.Add(ui.ValueDisplay);
    return ui;
  }

  /// <summary>
  /// A bonus with a negative value is shown in the negative display state; for example, the -25%
  /// fuel bonus is shown that way.
  /// </summary>
  private static void ApplyBonus(BonusUi bonusUi, Statue statue) {
    int bonusType = s_manager.GetBonusTypeForStatue(statue);
    if (bonusType < 0) {
      return;
    }
    Percent bonusValue = s_manager.GetBonusValue(bonusType);
    string bonusName = s_manager.GetBonusName(bonusType);
    string bonusIcon = s_manager.GetBonusIcon(bonusType);
    bonusUi.IconDisplay.IconValue(bonusIcon);
    bonusUi.IconDisplay.Value(bonusName.AsLoc());
    bonusUi.ValueDisplay.Value(bonusValue);
    bonusUi.ValueDisplay.State(bonusValue.IsNegative ? DisplayState.Negative : DisplayState.Normal);
    Log.Info("[MinerStatueMOD] Updated statue inspector bonus: " + bonusName + " = " + bonusValue.ToStringRounded());
  }

  /// <summary>
  /// Runs a breadth-first search for a Row whose third child is a Label containing the translated
  /// global-effect text. Each outer pass covers one level of the tree. The search stops after 10
  /// levels and returns null if nothing matched.
  /// </summary>
  private static Row findGlobalEffectRow(UiComponent parent) {
    if (parent == null) {
      return null;
    }
    Queue<UiComponent> queue = new Queue<UiComponent>();
    queue.Enqueue(parent);
    int maxDepth = 10;
    int depth = 0;
    while (queue.Count > 0 && depth < maxDepth) {
      depth++;
      int count = queue.Count;
      for (int i = 0; i < count; i++) {
        UiComponent uiComponent = queue.Dequeue();
        if (uiComponent == null) {
          continue;
        }
        Row row = uiComponent as Row;
        if (row != null && row.ChildrenCount >= 3) {
          Label label = row[2] as Label;
          if (label != null) {
            string text = label.GetText().Value;
            if (text != null && text.Contains(Tr.GlobalEffect.TranslatedString)) {
              return row;
            }
          }
        }
        for (int j = 0; j < uiComponent.ChildrenCount; j++) {
          queue.Enqueue(uiComponent[j]);
        }
      }
    }
    return null;
  }

  private sealed class BonusUi {
    public DisplayWithIcon IconDisplay;
    public Display ValueDisplay;
  }
}
