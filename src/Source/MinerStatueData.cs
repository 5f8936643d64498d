/*
 * Registers the miner statue prototype in the prototypes database. The prototype gets a translated
 * name, description and plaque text, and a 3 by 3 layout. It also gets the costs from
 * Costs.Buildings.MinerStatue, fuel gas as its product with a 10-second duration, and the statue
 * prefab. Fuel gas is looked up first with GetOrThrow, so it must already be registered.
 */
using Mafi;
using Mafi.Base;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Factory.InventoryComponents;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;
using Mafi.Unity.UserInterface;

namespace MinerStatueMOD;

internal class MinerStatueData : IModData {
  private const string EN_NAME = "Miner statue";
  private const string EN_DESC = "A statue that not only showcases the wealth of your island but also consumes 'Fuel gas' to provide a global bonus. Each newly built statue is assigned one of four cycling bonuses in order: +25% truck capacity, -25% vehicle fuel consumption, +5% world mine & rig efficiency, or +5% Unity from settlements. Build 4 statues to obtain all four bonuses.";
  private const string EN_EXTRA = "Text on the plaque:\n\nFour bonuses, four statues,\nTrucks, fuel, mines and unity,\nBuild them all, your island prospers,\nA monument to industry!";

  public void RegisterData(ProtoRegistrator registrator) {
    ProductProto fuelGas = registrator.PrototypesDb.GetOrThrow<ProductProto>(Mafi.Base.Ids.Products.FuelGas);
    Proto.Str strings = new Proto.Str(
      ModTranslation.Str(Ids.Buildings.MinerStatue.Value + "__name", EN_NAME),
      ModTranslation.Str(Ids.Buildings.MinerStatue.Value + "__desc", EN_DESC));
    // Each translation key is the building id plus "__name", "__desc" or "__extra", with the
    // English text passed alongside it.
    registrator.PrototypesDb.Add(new MinerStatueProto(Ids.Buildings.MinerStatue, strings,
      registrator.LayoutParser.ParseLayoutOrThrow("[5][5][5]", "[5][5][5]", "[5][5][5]"),
      Costs.Buildings.MinerStatue.MapToEntityCosts(registrator), fuelGas, Duration.FromSec(10),
      ModTranslation.Str(Ids.Buildings.MinerStatue.Value + "__extra", EN_EXTRA),
      new LayoutEntityProto.Gfx("Assets/MinerStatueMOD/MinerStatue.prefab")));
  }
}
