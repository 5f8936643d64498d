/*
 * Defines a statue prototype type that adds no fields, overrides or behavior of its own beyond the
 * base StatueProto.
 */
using Mafi;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Prototypes;
using Mafi.Core.Products;
using Mafi.Localization;

namespace MinerStatueMOD;

internal class MinerStatueProto : StatueProto {
  /// <summary>
  /// Passes all eight arguments to the StatueProto constructor in the order they arrive, without
  /// checking or storing any of them.
  /// </summary>
  public MinerStatueProto(StaticEntityProto.ID id, Proto.Str strings, EntityLayout layout, EntityCosts costs,
    Option<ProductProto> inputProduct, Duration durationPerOneQuantity, LocStr extraText,
    LayoutEntityProto.Gfx graphics)
      : base(id, strings, layout, costs, inputProduct, durationPerOneQuantity, extraText, graphics) {

  }
}
