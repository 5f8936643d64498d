// Stand-in for Captain of Industry's base game (Mafi.Base): not the game, only what the mod calls.
using System;
using System.Runtime.CompilerServices;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Products;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Base
{
    public static class Ids
    {
        public static class Products
        {
            public static readonly ProductProto.ID FuelGas = new ProductProto.ID("FuelGas");
        }
    }

    public static class EntityCostsBuilderExtensions
    {
        public static EntityCostsTpl.Builder CP3(this EntityCostsTpl.Builder builder, int quantity) => builder.Product("Construction parts III", quantity);
        public static EntityCostsTpl.Builder Concrete(this EntityCostsTpl.Builder builder, int quantity) => builder.Product("Concrete slab", quantity);
        public static EntityCostsTpl.Builder Steel(this EntityCostsTpl.Builder builder, int quantity) => builder.Product("Steel", quantity);
        public static EntityCostsTpl.Builder Copper(this EntityCostsTpl.Builder builder, int quantity) => builder.Product("Copper", quantity);
        public static EntityCostsTpl MaintenanceT1(this EntityCostsTpl.Builder builder, int perMonth) => builder.Maintenance("Maintenance I", perMonth);
    }
}

namespace Mafi.Base.Prototypes.Buildings
{
    public class StatueProto : LayoutEntityProto
    {
        public Option<ProductProto> InputProduct { get; }
        public Duration DurationPerOneQuantity { get; }
        public LocStr ExtraText { get; }

        public StatueProto(ID id, Str strings, EntityLayout layout, EntityCosts costs, Option<ProductProto> inputProduct,
            Duration durationPerOneQuantity, LocStr extraText, Gfx graphics) : base(id, strings, layout, costs, graphics)
        {
            InputProduct = inputProduct;
            DurationPerOneQuantity = durationPerOneQuantity;
            ExtraText = extraText;
        }

        /// <summary>The game's statues have no manager.</summary>
        public Option<Type> Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => Option<Type>.None;
        }
    }

    /// <summary>A built statue; it is active while it burns its input.</summary>
    public sealed class Statue : IStaticEntity
    {
        public Statue(StatueProto prototype)
        {
            Prototype = prototype;
        }

        public StatueProto Prototype { get; }
        LayoutEntityProto IStaticEntity.Prototype => Prototype;
        /// <summary>
        /// Here IsActive is a plain flag that callers set by hand, and nothing in this stub burns
        /// input or changes it. The game's statue is active only while it burns its input.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsDestroyed { get; set; }
    }
}
