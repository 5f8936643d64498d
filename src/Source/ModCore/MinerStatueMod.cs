/*
 * Entry point through which the game sets up the mod. RegisterPrototypes adds the statue data.
 * Initialize resolves the manager and passes it to the inspector and airplane patches, then
 * installs the Harmony patches. Translations are loaded in the constructor and again at each
 * stage.
 */
using System;
using Mafi;
using Mafi.Collections;
using Mafi.Core;
using Mafi.Core.Game;
using Mafi.Core.Mods;
using Mafi.Core.Prototypes;

namespace MinerStatueMOD;

public sealed class MinerStatueMod : IMod, IDisposable {
  public ModManifest Manifest { get; }
  public ModJsonConfig JsonConfig { get; }
  public bool IsUiOnly => false;
  public Option<IConfig> ModConfig => Option<IConfig>.None;

  public MinerStatueMod(ModManifest manifest) {
    Manifest = manifest;
    JsonConfig = new ModJsonConfig(this);
    ModTranslation.Initialize(Manifest.RootDirectoryPath);
  }

  public void EarlyInit(DependencyResolver resolver) {
    ModTranslation.Initialize(Manifest.RootDirectoryPath);
    Log.Info("[MinerStatueMOD] EarlyInit complete");
  }

  public void Initialize(DependencyResolver resolver, bool gameWasLoaded) {
    ModTranslation.Initialize(Manifest.RootDirectoryPath);
    // If the manager cannot be resolved, the patches still install. The inspector and airplane
    // patches then do nothing, because their manager stays null.
    Option<MinerStatueManager> manager = resolver.TryResolve<MinerStatueManager>();
    if (manager.HasValue) {
      InspectorsManagerPatch.SetManager(manager.Value);
      AirplaneModelSwapPatch.SetManager(manager.Value);
      Log.Info("[MinerStatueMOD] MinerStatueManager resolved and set to patches");
    }

    else {
      Log.Warning("[MinerStatueMOD] Failed to resolve MinerStatueManager");
    }
    // The inspector, flame and airplane patches skip themselves once applied, so running
    // Initialize again does not patch them twice.
    StatueProtoManagerPatch.ApplyPatches();
    InspectorsManagerPatch.ApplyPatches();
    FlameColorPatch.ApplyPatches();
    AirplaneModelSwapPatch.ApplyPatches();
    Log.Info("[MinerStatueMOD] Initialize complete: Manager getter + Inspector + FlameColor + AirplaneSwap patches applied");
  }

  public void RegisterPrototypes(ProtoRegistrator registrator) {
    ModTranslation.Initialize(Manifest.RootDirectoryPath);
    registrator.RegisterData<MinerStatueData>(null);
    Log.Info("[MinerStatueMOD] Prototypes registered: MinerStatue");
  }

  public void RegisterDependencies(DependencyResolverBuilder depBuilder, ProtosDb protosDb, bool wasLoaded) {

  }

  public void MigrateJsonConfig(VersionSlim fromVersion, Dict<string, object> json) {

  }

  public void Dispose() {

  }
}
