// The game's part: loads MinerStatueMOD as Captain of Industry does, then plays the game's side
// (build, burn, days, inspect, draw, save and load) and prints what a player would see.
// Usage: dotnet run --project example -- [LANGUAGE] [COUNT]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mafi;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Entities;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.IdsCore;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.PropertiesDb;
using Mafi.Core.Prototypes;
using Mafi.Core.Simulation;
using Mafi.Localization;
using Mafi.Serialization;
using Mafi.Unity;
using Mafi.Unity.Entities;
using Mafi.Unity.Entities.Static;
using Mafi.Unity.Ui.Library.Inspectors;
using Mafi.Unity.UiToolkit.Library;
using MinerStatueMOD;
using UnityEngine;

// Prints the miner statue's texts, costs and input product, then builds a row of statues and
// reports bonus types and active property modifiers at each stage: after a day passes, in the
// inspector, after a save and load, and after the first statue is deconstructed. It then draws the
// remaining statues, puts out their fires, runs one frame and compares flame colours. The Game
// instance owns every service the mod was initialized with, so all these steps share its calendar,
// construction manager and property database.
string language = args.Length > 0 ? args[0] : "en-US";
// int.Parse throws on a non-numeric count; the count must be at least 1, because statues[0] is
// deconstructed later.
int count = args.Length > 1 ? int.Parse(args[1]) : 4;
Game game = new Game(language);
StatueProto proto = game.MinerStatueProto;
Console.WriteLine($"{proto.Strings.Name.TranslatedString}: {proto.Strings.DescShort.TranslatedString}");
Console.WriteLine(proto.ExtraText.TranslatedString);
Console.WriteLine($"Costs: {proto.Costs}. Input: {proto.InputProduct.Value.Strings.Name.TranslatedString}");
// Printed again just before the mod is disposed, so the two names can be compared.
Console.WriteLine("Cargo plane prefab: " + AssetsDb.GetClonedPrefabOrEmptyGo(Game.PLANE_PREFAB).name);

// Every statue but the last is built burning: with a count of 4, statues 0 to 2 burn and statue 3
// does not.
Statue[] statues = Enumerable.Range(0, count).Select(i => game.Build(proto, i < count - 1)).ToArray();
// A statue of the game's own proto, showing which bonus type the manager gives a non-miner statue.
Statue plain = game.Build(game.PlainStatueProto, true);
Console.WriteLine("Bonus types: " + string.Join(", ", statues.Select(game.Manager.GetBonusTypeForStatue))
    + "; plain statue: " + game.Manager.GetBonusTypeForStatue(plain));
game.Calendar.AdvanceDay();
Console.WriteLine("After a new day: " + game.Modifiers());

StatueInspector inspector = new StatueInspector();
foreach (Statue statue in statues) {
  // One inspector is reused; its Entity is set before Activate so the row is built for that
  // statue.
  inspector.Entity = statue;
  inspector.Activate();
  Console.WriteLine("Inspector: " + Game.GlobalEffectRow(inspector));
}

// The manager is written to a blob and read back as a new instance, which is asked about the same
// statues.
MinerStatueManager loaded = game.SaveAndLoad();
Console.WriteLine("Loaded bonus types: " + string.Join(", ", statues.Select(loaded.GetBonusTypeForStatue)));
Console.WriteLine("After the load: " + game.Modifiers());

game.ConstructionManager.StartDeconstruction(statues[0]);
Console.WriteLine("After deconstructing the first statue: " + game.Modifiers());

// Skip(1) leaves out the deconstructed first statue.
Material[] flames = statues.Skip(1).Select(statue => game.Draw(statue)).ToArray();
Console.WriteLine("Flames: " + string.Join(" / ", flames.Select(Game.FlameColors)));
foreach (Statue statue in statues) {
  statue.IsActive = false;
}
// Update runs only after every statue is inactive, so the second print shows the flames after
// their fires stop.
game.Update();
Console.WriteLine("Flames after the fires stop: " + string.Join(" / ", flames.Select(Game.FlameColors)));

Console.WriteLine("Cargo plane prefab: " + AssetsDb.GetClonedPrefabOrEmptyGo(Game.PLANE_PREFAB).name);
((IDisposable)game.Mod).Dispose();

/// <summary>The game's side of a session: its services, the mod loaded into them, and what the player does.</summary>
public sealed class Game {
  public const string PLANE_PREFAB = "Assets/CargoFlightMod/Plane_4B Variant.prefab";
  public const string FLAME_PATH = "Miner_Statue/Miner.fbx/RootNode/Flame1/Flame1_Flame1_0";
  /// <summary>
  /// The same ids are used by Draw to set the flame's colours and by FlameColors to read them back.
  /// </summary>
  private static readonly int COLOR_ID = Shader.PropertyToID("_Color");
  private static readonly int EMISSION_ID = Shader.PropertyToID("_EmissionColor");
  /// <summary>
  /// The four properties whose modifiers Modifiers lists.
  /// </summary>
  private static readonly PropertyId<Percent>[] BONUS_PROPERTY_IDS = {
    PropertyIds.TrucksCapacityMultiplier, PropertyIds.VehiclesFuelConsumptionMultiplier,
    PropertyIds.WorldMinesEfficiency, PropertyIds.UnityProductionMultiplier
  };

  public readonly ProtosDb ProtosDb = new ProtosDb();
  public readonly Calendar Calendar = new Calendar();
  public readonly ConstructionManager ConstructionManager = new ConstructionManager();
  public readonly PropertiesDb PropertiesDb = new PropertiesDb();
  public readonly IMod Mod;
  public readonly MinerStatueManager Manager;
  public readonly StatueProto PlainStatueProto;
  /// <summary>
  /// Each EntityMb created by Draw; Update sends "Update" to each of them.
  /// </summary>
  private readonly List<EntityMb> m_drawn = new List<EntityMb>();

  public Game(string language) {
    // The language is set first, so translated strings read later use it.
    LocalizationManager.CurrentLangInfo = new LangInfo(language);
    // The manifest points at the folder holding the mod's assembly.
    Mod = new MinerStatueMod(new ModManifest(Path.GetDirectoryName(typeof(MinerStatueMod).Assembly.Location)));
    // Fuel gas and the plain statue are added before the mod registers its protos, so they already
    // exist when it does.
    ProtosDb.Add(new ProductProto(Mafi.Base.Ids.Products.FuelGas,
      new Proto.Str(new LocStr("FuelGas__name", "Fuel gas"), new LocStr("FuelGas__desc", ""))));
    PlainStatueProto = ProtosDb.Add(new StatueProto(new StaticEntityProto.ID("StatueOfTheIsland"), default, null, null,
      Option<ProductProto>.None, default, default, new LayoutEntityProto.Gfx("Assets/Base/Buildings/Statue.prefab")));
    DependencyResolver resolver = new DependencyResolver(Calendar, ConstructionManager, PropertiesDb);
    // The mod is driven in a fixed order: register prototypes, register dependencies, early init,
    // then initialize with the same resolver.
    Mod.RegisterPrototypes(new ProtoRegistrator(ProtosDb));
    Mod.RegisterDependencies(new DependencyResolverBuilder(), ProtosDb, false);
    Mod.EarlyInit(resolver);
    Mod.Initialize(resolver, false);
    Manager = resolver.TryResolve<MinerStatueManager>().Value;
  }

  /// <summary>
  /// Looked up again on each access; GetOrThrow throws if the mod registered no proto with this ID.
  /// </summary>
  public StatueProto MinerStatueProto => ProtosDb.GetOrThrow<StatueProto>(new StaticEntityProto.ID("MinerStatue"));

  public Statue Build(StatueProto proto, bool isBurning) {
    // IsActive is set before Construct, so the statue is already burning or not when the
    // construction manager receives it.
    Statue statue = new Statue(proto) { IsActive = isBurning };
    ConstructionManager.Construct(statue);
    return statue;
  }

  /// <summary>The bonuses that are on, one "property value" each.</summary>
  public string Modifiers() {
    // One entry per modifier on each property, as the property ID followed by the value; when no
    // property has a modifier, "none" is returned.
    string[] modifiers = BONUS_PROPERTY_IDS.SelectMany(id => PropertiesDb.GetProperty(id).Modifiers.Values
      .Select(value => id.Value + " " + value)).ToArray();
    return modifiers.Length == 0 ? "none" : string.Join(", ", modifiers);
  }

  /// <summary>The inspector's global-effect row as the player reads it.</summary>
  public static string GlobalEffectRow(StatueInspector inspector) {
    // Expects an icon display in cell 0 and a plain display in cell 2 of the first body row; any
    // other layout gives the fallback text.
    var row = inspector.Body[0];
    return row[0] is DisplayWithIcon icon && row[2] is Display value
      ? $"[{icon.IconPath}] {icon.Text} | {value.Text} ({value.CurrentState})"
      : "(the game's row)";
  }

  public MinerStatueManager SaveAndLoad() {
    BlobWriter writer = new BlobWriter();
    MinerStatueManager.Serialize(Manager, writer);
    BlobReader reader = new BlobReader(writer.Finish());
    MinerStatueManager loaded = MinerStatueManager.Deserialize(reader);
    // Finish is called after Deserialize, once everything written has been read.
    reader.Finish();
    return loaded;
  }

  /// <summary>Creates the statue's EntityMb and runs Start. The statue's model is art that this
  /// repository lacks: a blank node at the flame's path stands in for it. Returns the flame's material.</summary>
  public Material Draw(Statue statue) {
    EntityMb entityMb = LayoutEntityMbFactory.Create(statue);
    Transform parent = entityMb.transform;
    // Builds a chain of child nodes named after each segment of FLAME_PATH, so a Find on that path
    // from the entity reaches the last node.
    foreach (string name in FLAME_PATH.Split('/')) {
      Transform node = new GameObject(name).transform;
      node.SetParent(parent);
      parent = node;
    }
    Material material = new Material();
    // Colour (1, 0.6, 0.2, 0.8) and emission (1, 0.5, 0, 1) are the flame's values before Start
    // and Update change them.
    material.SetColor(COLOR_ID, new Color(1f, 0.6f, 0.2f, 0.8f));
    material.SetColor(EMISSION_ID, new Color(1f, 0.5f, 0f, 1f));
    parent.gameObject.AddComponent<Renderer>().material = material;
    // Start is sent only after the node and renderer exist, so anything it looks up at the flame's
    // path is found.
    entityMb.gameObject.SendMessage("Start");
    // Kept so that later frames sent by Update reach this entity.
    m_drawn.Add(entityMb);
    return material;
  }

  /// <summary>One frame: runs Update on what is drawn.</summary>
  public void Update() => m_drawn.ForEach(entityMb => entityMb.gameObject.SendMessage("Update"));

  /// <summary>
  /// Both colours are always set by Draw, so reading them does not fail.
  /// </summary>
  public static string FlameColors(Material material) =>
    $"color {material.GetColor(COLOR_ID)}, emission {material.GetColor(EMISSION_ID)}";
}
