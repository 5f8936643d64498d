// Stand-in for Captain of Industry's core (Mafi.Core): not the game, only what the mod calls
// and the few calls with which the game's part in example/ drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using Mafi.Core.Entities.Static;
using Mafi.Core.Entities.Static.Layout;
using Mafi.Core.Prototypes;
using Mafi.Localization;

namespace Mafi.Core.Simulation
{
    public interface ICalendar
    {
        IEvent NewDay { get; }
    }

    public sealed class Calendar : ICalendar
    {
        private readonly Event m_newDay = new Event();
        public IEvent NewDay => m_newDay;
        /// <summary>
        /// Raises NewDay at once each time it is called. The game's calendar raises it as
        /// simulation time reaches a new day.
        /// </summary>
        public void AdvanceDay() => m_newDay.Invoke();
    }
}

namespace Mafi.Core.Entities
{
    public interface IConstructionManager
    {
        IEvent<IStaticEntity> EntityConstructed { get; }
        IEvent<IStaticEntity> EntityStartedDeconstruction { get; }
    }

    public sealed class ConstructionManager : IConstructionManager
    {
        private readonly Event<IStaticEntity> m_constructed = new Event<IStaticEntity>();
        private readonly Event<IStaticEntity> m_deconstructionStarted = new Event<IStaticEntity>();
        public IEvent<IStaticEntity> EntityConstructed => m_constructed;
        public IEvent<IStaticEntity> EntityStartedDeconstruction => m_deconstructionStarted;
        /// <summary>
        /// These two events fire only when Construct or StartDeconstruction is called, with no
        /// construction work behind them. In the game they follow an entity's real construction and
        /// the start of its deconstruction.
        /// </summary>
        public void Construct(IStaticEntity entity) => m_constructed.Invoke(entity);
        public void StartDeconstruction(IStaticEntity entity) => m_deconstructionStarted.Invoke(entity);
    }
}

namespace Mafi.Core.Entities.Static
{
    public interface IStaticEntity
    {
        LayoutEntityProto Prototype { get; }
    }

    public abstract class StaticEntityProto : Proto
    {
        public new record ID(string Value) : Proto.ID(Value);

        protected StaticEntityProto(ID id, Str strings) : base(id, strings) { }
    }
}

namespace Mafi.Core.Entities.Static.Layout
{
    public sealed record EntityLayout(IReadOnlyList<string> Rows);

    public sealed class EntityLayoutParser
    {
        /// <summary>
        /// Keeps the rows exactly as given, with no parsing or checks, so this stub never throws.
        /// The game's parser reads the layout into tiles and throws on a malformed one.
        /// </summary>
        public EntityLayout ParseLayoutOrThrow(params string[] rows) => new EntityLayout(rows);
    }

    public abstract class LayoutEntityProto : StaticEntityProto
    {
        public sealed record Gfx(string PrefabPath);

        public EntityLayout Layout { get; }
        public EntityCosts Costs { get; }
        public Gfx Graphics { get; }

        protected LayoutEntityProto(ID id, Str strings, EntityLayout layout, EntityCosts costs, Gfx graphics) : base(id, strings)
        {
            Layout = layout;
            Costs = costs;
            Graphics = graphics;
        }
    }
}

namespace Mafi.Core.PropertiesDb
{
    public readonly record struct PropertyId<T>(string Value);

    public interface IProperty<T>
    {
        IReadOnlyDictionary<string, T> Modifiers { get; }
        void AddOrSetModifier(string owner, T value, Option<string> extraInfo);
        bool TryRemoveModifier(string owner);
    }

    public interface IPropertiesDb
    {
        IProperty<T> GetProperty<T>(PropertyId<T> id);
    }

    /// <summary>One property per id; each keeps its modifiers by owner.</summary>
    public sealed class PropertiesDb : IPropertiesDb
    {
        private readonly Dictionary<object, object> m_properties = new Dictionary<object, object>();

        public IProperty<T> GetProperty<T>(PropertyId<T> id)
        {
            if (!m_properties.TryGetValue(id, out object property))
                m_properties.Add(id, property = new Property<T>());
            return (IProperty<T>)property;
        }

        private sealed class Property<T> : IProperty<T>
        {
            private readonly Dictionary<string, T> m_modifiers = new Dictionary<string, T>();
            public IReadOnlyDictionary<string, T> Modifiers => m_modifiers;
            public void AddOrSetModifier(string owner, T value, Option<string> extraInfo) => m_modifiers[owner] = value;
            public bool TryRemoveModifier(string owner) => m_modifiers.Remove(owner);
        }
    }
}

namespace Mafi.Core.IdsCore
{
    using Mafi.Core.PropertiesDb;

    public static class PropertyIds
    {
        public static readonly PropertyId<Percent> TrucksCapacityMultiplier = new PropertyId<Percent>("TrucksCapacityMultiplier");
        public static readonly PropertyId<Percent> VehiclesFuelConsumptionMultiplier = new PropertyId<Percent>("VehiclesFuelConsumptionMultiplier");
        public static readonly PropertyId<Percent> WorldMinesEfficiency = new PropertyId<Percent>("WorldMinesEfficiency");
        public static readonly PropertyId<Percent> UnityProductionMultiplier = new PropertyId<Percent>("UnityProductionMultiplier");
    }
}

namespace Mafi.Core.Prototypes
{
    using Mafi.Core.Mods;

    public abstract class Proto
    {
        public record ID(string Value);

        public readonly record struct Str(LocStr Name, LocStr DescShort);

        public ID Id { get; }
        public Str Strings { get; }

        protected Proto(ID id, Str strings)
        {
            Id = id;
            Strings = strings;
        }
    }

    public sealed class ProtosDb
    {
        private readonly Dictionary<Proto.ID, Proto> m_protos = new Dictionary<Proto.ID, Proto>();

        public T Add<T>(T proto) where T : Proto
        {
            m_protos.Add(proto.Id, proto);
            return proto;
        }

        public T GetOrThrow<T>(Proto.ID id) where T : Proto =>
            m_protos.TryGetValue(id, out Proto proto) && proto is T result ? result : throw new KeyNotFoundException("No proto " + id.Value);
    }

    public sealed record EntityCosts(IReadOnlyList<(string Product, int Quantity)> Products, string Maintenance, int MaintenancePerMonth)
    {
        public override string ToString() =>
            string.Join(", ", Products.Select(p => p.Quantity + " " + p.Product)) + "; " + MaintenancePerMonth + " " + Maintenance + " a month";
    }

    public sealed class EntityCostsTpl
    {
        private readonly EntityCosts m_costs;

        private EntityCostsTpl(EntityCosts costs)
        {
            m_costs = costs;
        }

        /// <summary>
        /// Returns the costs built earlier and ignores the registrator, so no product name is ever
        /// looked up. The game resolves each product through the registered prototypes.
        /// </summary>
        public EntityCosts MapToEntityCosts(ProtoRegistrator registrator) => m_costs;

        public sealed class Builder
        {
            private readonly List<(string, int)> m_products = new List<(string, int)>();

            public Builder Product(string product, int quantity)
            {
                m_products.Add((product, quantity));
                return this;
            }

            public EntityCostsTpl Maintenance(string product, int perMonth) =>
                new EntityCostsTpl(new EntityCosts(m_products, product, perMonth));
        }
    }
}

namespace Mafi.Core.Products
{
    using Mafi.Core.Prototypes;

    public sealed class ProductProto : Proto
    {
        public new record ID(string Value) : Proto.ID(Value);

        public ProductProto(ID id, Str strings) : base(id, strings) { }
    }
}

namespace Mafi.Core.Mods
{
    public interface IConfig { }

    public interface IModData
    {
        void RegisterData(ProtoRegistrator registrator);
    }

    /// <summary>What the game calls on a mod, in this order.</summary>
    public interface IMod
    {
        void RegisterPrototypes(ProtoRegistrator registrator);
        void RegisterDependencies(DependencyResolverBuilder depBuilder, ProtosDb protosDb, bool wasLoaded);
        void EarlyInit(DependencyResolver resolver);
        void Initialize(DependencyResolver resolver, bool gameWasLoaded);
    }

    public sealed record ModManifest(string RootDirectoryPath);

    public sealed class ModJsonConfig
    {
        public ModJsonConfig(IMod mod) { }
    }

    public sealed class ProtoRegistrator
    {
        public ProtosDb PrototypesDb { get; }
        public EntityLayoutParser LayoutParser { get; } = new EntityLayoutParser();

        public ProtoRegistrator(ProtosDb prototypesDb)
        {
            PrototypesDb = prototypesDb;
        }

        public void RegisterData<T>(IConfig config = null) where T : IModData, new() => new T().RegisterData(this);
    }
}

// Namespaces that the mod imports but calls nothing from: one empty type each.
namespace Mafi.Core.Game { internal static class Empty { } }
namespace Mafi.Core.Factory.InventoryComponents { internal static class Empty { } }
namespace Mafi.Core.Buildings.Statues { internal static class Empty { } }
