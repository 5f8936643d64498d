using Mafi;
using Mafi.Base;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Factory.InventoryComponents;
using Mafi.Core.Mods;
using Mafi.Core.Products;
using Mafi.Localization;
using Mafi.Unity.UserInterface;

namespace MinerStatueMOD;

internal class MinerStatueData : IModData {
  private const string EN_NAME = "Miner statue";
  private const string EN_DESC = "A statue that not only showcases the wealth of your island but also consumes 'Fuel gas' to provide a global bonus. Each newly built statue is assigned one of four cycling bonuses in order: +25% truck capacity, -25% vehicle fuel consumption, +5% world mine & rig efficiency, or +5% Unity from settlements. Build 4 statues to obtain all four bonuses.";
  private const string EN_EXTRA = "Text on the plaque:\n\nFour bonuses, four statues,\nTrucks, fuel, mines and unity,\nBuild them all, your island prospers,\nA monument to industry!";

}
