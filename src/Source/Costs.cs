using Mafi.Base;
using Mafi.Core.Prototypes;

namespace MinerStatueMOD;

internal static class Costs {
  public static EntityCostsTpl.Builder Build {
    get {
      return new EntityCostsTpl.Builder();
    }
  }

  public static class Buildings {
    public static EntityCostsTpl MinerStatue {
      get {
        return EntityCostsBuilderExtensions.MaintenanceT1(
          EntityCostsBuilderExtensions.Copper(
            EntityCostsBuilderExtensions.Steel(
              EntityCostsBuilderExtensions.Concrete(
                EntityCostsBuilderExtensions.CP3(Build, 200), 400), 300), 1000), 10);
      }
    }
  }
}
