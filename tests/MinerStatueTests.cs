// Each test loads the mod into a new game, as example/ does. Harmony's patches and ModTranslation hold
// once per process, so the tests run one at a time, all with the game's language set to zh-CN.
using System.Linq;
using System.Reflection;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Unity;
using Mafi.Unity.Ui.Library.Inspectors;
using MinerStatueMOD;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MinerStatueTests {
  /// <summary>
  /// xUnit creates a new instance of this class for every test, so this field is what gives each
  /// test its own freshly loaded game.
  /// </summary>
  private readonly Game m_game = new Game("zh-CN");

  /// <summary>
  /// The day-tick tests rely on the returned statues starting active: only the statues a test sets
  /// to false lose their bonus.
  /// </summary>
  private Statue[] build(int count) =>
    Enumerable.Range(0, count).Select(_ => m_game.Build(m_game.MinerStatueProto, true)).ToArray();

  /// <summary>
  /// Sets the entity before Activate, the same order the game uses when it opens an inspector, then
  /// reads the global-effect row back. One inspector can be reused for several statues, as the
  /// inspector test does with two.
  /// </summary>
  private static string inspect(StatueInspector inspector, Statue statue) {
    inspector.Entity = statue;
    inspector.Activate();
    return Game.GlobalEffectRow(inspector);
  }

  [Fact]
  public void RegisterPrototypes_registers_the_miner_statue_with_its_costs_and_fuel_gas_input() {
    StatueProto proto = m_game.MinerStatueProto;
    // EntityCosts.ToString lists each product as its quantity and name, joined by commas, then
    // puts the monthly maintenance after a semicolon.
    Assert.Equal("200 Construction parts III, 400 Concrete slab, 300 Steel, 1000 Copper; 10 Maintenance I a month", proto.Costs.ToString());
    Assert.Equal("FuelGas", proto.InputProduct.Value.Id.Value);
    Assert.Equal("Assets/MinerStatueMOD/MinerStatue.prefab", proto.Graphics.PrefabPath);
  }

  [Fact]
  public void Texts_come_from_the_translation_file_of_the_games_language() {
    Assert.Equal("矿工雕像", m_game.MinerStatueProto.Strings.Name.TranslatedString);
    // This is bonus type 1's name from the zh-CN file; the inspector test shows the same text for
    // the second statue built.
    Assert.Equal("燃料消耗 -25%", m_game.Manager.GetBonusName(1));
  }

  [Fact]
  public void Statues_get_the_four_bonuses_in_turn_and_a_bonus_is_on_after_a_day_only_while_its_statue_burns() {
    Statue[] statues = build(5);
    // Bonus types follow construction order and wrap after four, so the fifth statue gets type 0
    // again and statues 0 and 4 share it.
    Assert.Equal(new[] { 0, 1, 2, 3, 0 }, statues.Select(m_game.Manager.GetBonusTypeForStatue));
    statues[0].IsActive = statues[2].IsActive = statues[4].IsActive = false;
    m_game.Calendar.AdvanceDay();
    // With statues 0, 2 and 4 stopped, type 0 loses both of its statues and type 2 loses its only
    // one. That leaves type 1 (fuel, -25%) from statue 1 and type 3 (unity production, 5%) from
    // statue 3.
    Assert.Equal("VehiclesFuelConsumptionMultiplier -25%, UnityProductionMultiplier 5%", m_game.Modifiers());
  }

  [Fact]
  public void A_bonus_stays_on_while_one_of_two_statues_holding_it_burns() {
    // Statue 0 stops, but statue 4 also holds type 0 and still burns, so the trucks bonus survives
    // the day tick.
    build(5)[0].IsActive = false;
    m_game.Calendar.AdvanceDay();
    Assert.StartsWith("TrucksCapacityMultiplier 25%", m_game.Modifiers());
  }

  [Fact]
  public void Deconstruction_takes_the_statues_bonus_away() {
    Statue[] statues = build(2);
    // No day passes here, so deconstruction alone takes statue 0's trucks bonus away and sets its
    // type to -1, while statue 1's fuel bonus stays on.
    m_game.ConstructionManager.StartDeconstruction(statues[0]);
    Assert.Equal(-1, m_game.Manager.GetBonusTypeForStatue(statues[0]));
    Assert.Equal("VehiclesFuelConsumptionMultiplier -25%", m_game.Modifiers());
  }

  [Fact]
  public void Deconstructing_a_statue_that_the_manager_never_had_changes_nothing() {
    build(1);
    // This statue was never built through the game, so the manager holds no type for it. The
    // trucks bonus that the one built statue put on at construction, with no day tick, is left as
    // it was.
    m_game.ConstructionManager.StartDeconstruction(new Statue(m_game.MinerStatueProto) { IsActive = true });
    Assert.Equal("TrucksCapacityMultiplier 25%", m_game.Modifiers());
  }

  [Fact]
  public void A_loaded_manager_has_the_same_statues_bonus_types_and_count_and_puts_the_bonuses_back_on() {
    Statue[] statues = build(3);
    m_game.ConstructionManager.StartDeconstruction(statues[1]);
    // Set with no day tick before the save, so the missing trucks bonus after the load shows that
    // the loaded manager puts back only the bonuses of burning statues.
    statues[0].IsActive = false;
    MinerStatueManager loaded = m_game.SaveAndLoad();
    // Statue 1 is still -1 after the load, so the deconstruction is kept in the save.
    Assert.Equal(new[] { 0, -1, 2 }, statues.Select(loaded.GetBonusTypeForStatue));
    // The counter stays at three although one of the three statues was deconstructed, so it counts
    // constructions, not statues still standing. It is read by reflection because the field is
    // private.
    Assert.Equal(3, typeof(MinerStatueManager).GetField("m_constructionCounter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(loaded));
    Assert.Equal("WorldMinesEfficiency 5%", m_game.Modifiers());
  }

  [Fact]
  public void Only_a_miner_statue_reports_MinerStatueManager_and_a_plain_statue_gets_no_bonus() {
    // Both protos are StatueProtos, yet only the miner statue's reports MinerStatueManager.
    Assert.Equal(typeof(MinerStatueManager), m_game.MinerStatueProto.Manager.Value);
    Assert.False(m_game.PlainStatueProto.Manager.HasValue);
    Statue plain = m_game.Build(m_game.PlainStatueProto, true);
    // A plain statue gets bonus type -1 and puts no bonus on, so Modifiers prints none.
    Assert.Equal(-1, m_game.Manager.GetBonusTypeForStatue(plain));
    Assert.Equal("none", m_game.Modifiers());
  }

  [Fact]
  public void The_inspector_shows_the_statues_bonus_in_the_global_effect_row() {
    Statue[] statues = build(2);
    StatueInspector inspector = new StatueInspector();
    // The trucks bonus is positive and shows in the Normal state. The fuel bonus is negative, so
    // it shows as Negative.
    Assert.Equal("[Assets/Base/Icons/Edicts/TrucksCapacity.svg] 卡车容量 +25% | 25% (Normal)", inspect(inspector, statues[0]));
    Assert.Equal("[Assets/Base/Icons/Edicts/FuelReduced.svg] 燃料消耗 -25% | -25% (Negative)", inspect(inspector, statues[1]));
  }

  [Fact]
  public void The_inspector_of_a_miner_statue_that_the_manager_does_not_hold_keeps_the_games_row() {
    // A miner statue created directly was never built through the game, so it has no bonus type
    // and the row keeps the game's own content.
    Assert.Equal("(the game's row)", inspect(new StatueInspector(), new Statue(m_game.MinerStatueProto)));
  }

  [Fact]
  public void The_flame_is_red_while_the_statue_burns_and_takes_its_first_colours_back_when_it_stops() {
    Statue statue = build(1)[0];
    Material flame = m_game.Draw(statue);
    // While the freshly built statue burns, the flame material that Draw returns carries the red
    // colour and emission.
    Assert.Equal("color Color { r = 1, g = 0.15, b = 0.15, a = 0.8 }, emission Color { r = 1, g = 0.1, b = 0.1, a = 1 }", Game.FlameColors(flame));
    statue.IsActive = false;
    // The colours are checked only after Update runs with the statue stopped; they are then the
    // flame's first colours again.
    m_game.Update();
    Assert.Equal("color Color { r = 1, g = 0.6, b = 0.2, a = 0.8 }, emission Color { r = 1, g = 0.5, b = 0, a = 1 }", Game.FlameColors(flame));
  }

  [Fact]
  public void The_cargo_plane_is_swapped_only_once_a_statue_stands_and_no_other_prefab_is_touched() {
    // AssetsDb here names each GameObject after the path it was asked for, so the name shows which
    // prefab was actually loaded. Before any statue is built, the plane loads under its own path.
    Assert.Equal(Game.PLANE_PREFAB, AssetsDb.GetClonedPrefabOrEmptyGo(Game.PLANE_PREFAB).name);
    build(1);
    // Once a statue stands, asking for the plane's path gives the mod's prefab instead.
    Assert.Equal("Assets/MinerStatueMOD/xian_y20.prefab", AssetsDb.GetClonedPrefabOrEmptyGo(Game.PLANE_PREFAB).name);
    string statuePrefab = m_game.PlainStatueProto.Graphics.PrefabPath;
    // The statue's own prefab still loads under its own path after the plane is swapped.
    Assert.Equal(statuePrefab, AssetsDb.GetClonedPrefabOrEmptyGo(statuePrefab).name);
  }
}
