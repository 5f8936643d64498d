// Stand-in for Captain of Industry's Mafi core types: not the game, only what the mod calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mafi
{
    public static class Log
    {
        public static void Info(string message) => Console.WriteLine("[Info] " + message);
        public static void Warning(string message) => Console.WriteLine("[Warning] " + message);
        public static void Error(string message) => Console.WriteLine("[Error] " + message);
    }

    /// <summary>A value that may be absent; equal when what it holds is equal.</summary>
    public readonly record struct Option<T>(T ValueOrNull) where T : class
    {
        public static Option<T> None => default;
        public bool HasValue => ValueOrNull != null;
        public T Value => ValueOrNull ?? throw new InvalidOperationException("Option has no value.");
        public static implicit operator Option<T>(T value) => new Option<T>(value);
        public override string ToString() => HasValue ? ValueOrNull.ToString() : "None";
    }

    public readonly record struct Percent(int Value)
    {
        public bool IsNegative => Value < 0;
        public string ToStringRounded() => Value + "%";
        public override string ToString() => ToStringRounded();
    }

    public static class PercentExtensions
    {
        public static Percent Percent(this int value) => new Percent(value);
    }

    /// <summary>Game time, in simulation ticks (10 a second).</summary>
    public readonly record struct Duration(int Ticks)
    {
        public static Duration FromSec(int seconds) => new Duration(seconds * 10);
    }

    public readonly struct VersionSlim { }

    public interface IEvent
    {
        void Add(object owner, Action handler);
    }

    public interface IEvent<T>
    {
        void Add(object owner, Action<T> handler);
    }

    /// <summary>An event that the game raises.</summary>
    public sealed class Event : IEvent
    {
        private readonly List<Action> m_handlers = new List<Action>();
        public void Add(object owner, Action handler) => m_handlers.Add(handler);
        public void Invoke() => m_handlers.ToList().ForEach(handler => handler());
    }

    public sealed class Event<T> : IEvent<T>
    {
        private readonly List<Action<T>> m_handlers = new List<Action<T>>();
        public void Add(object owner, Action<T> handler) => m_handlers.Add(handler);
        public void Invoke(T arg) => m_handlers.ToList().ForEach(handler => handler(arg));
    }

    public enum RegistrationMode { AsEverything }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class GlobalDependencyAttribute : Attribute
    {
        public GlobalDependencyAttribute(RegistrationMode mode, bool onlyInDebug = false, bool onlyInDevOnly = false) { }
    }

    /// <summary>Holds the game's services; creates each [GlobalDependency] class once, its constructor filled from them.</summary>
    public sealed class DependencyResolver
    {
        private readonly List<object> m_instances;

        public DependencyResolver(params object[] services)
        {
            m_instances = services.ToList();
        }

        public Option<T> TryResolve<T>() where T : class
        {
            object instance = m_instances.FirstOrDefault(x => x is T);
            if (instance == null && typeof(T).IsDefined(typeof(GlobalDependencyAttribute), false))
            {
                var constructor = typeof(T).GetConstructors().Single();
                object[] args = constructor.GetParameters()
                    .Select(p => m_instances.FirstOrDefault(p.ParameterType.IsInstanceOfType)).ToArray();
                if (args.Contains(null))
                    return Option<T>.None;
                instance = constructor.Invoke(args);
                m_instances.Add(instance);
            }
            return (T)instance;
        }
    }

    public sealed class DependencyResolverBuilder { }
}

namespace Mafi.Collections
{
    public sealed class Lyst<T> : List<T>
    {
        public static void Serialize(Lyst<T> value, Serialization.BlobWriter writer)
        {
            writer.WriteInt(value.Count);
            value.ForEach(writer.WriteGeneric);
        }

        public static Lyst<T> Deserialize(Serialization.BlobReader reader)
        {
            var result = new Lyst<T>();
            for (int count = reader.ReadInt(); count > 0; count--)
                result.Add(reader.ReadGenericAs<T>());
            return result;
        }
    }

    public sealed class Dict<TKey, TValue> : Dictionary<TKey, TValue> { }
}
