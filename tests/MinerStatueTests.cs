// Each test loads the mod into a new game, as example/ does. Harmony's patches and ModTranslation hold
// once per process, so the tests run one at a time, all with the game's language set to zh-CN.
using Mafi.Base.Prototypes.Buildings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MinerStatueTests {
  private readonly Game m_game = new Game("zh-CN");

  [Fact]
  public void RegisterPrototypes_registers_the_miner_statue_with_its_costs_and_fuel_gas_input() {
    StatueProto proto = m_game.MinerStatueProto;
    Assert.Equal("200 Construction parts III, 400 Concrete slab, 300 Steel, 1000 Copper; 10 Maintenance I a month", proto.Costs.ToString());
    Assert.Equal("FuelGas", proto.InputProduct.Value.Id.Value);
    Assert.Equal("Assets/MinerStatueMOD/MinerStatue.prefab", proto.Graphics.PrefabPath);
  }
}
