/*
 * Supplies the miner statue's construction and maintenance costs. Build returns a new builder on
 * every access, so separate chains never share state.
 */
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
        return Build.CP3(200).Concrete(400).Steel(300).Copper(1000).MaintenanceT1(10);
      }
    }
  }
}
