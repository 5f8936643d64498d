// Stand-in for Captain of Industry's save format: not the game, only what the mod calls.
// The blob is a list of values in the order written; classes are written once and then by id, entities by reference.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Mafi.Serialization
{
    public enum InitPriority { Low, Normal, High }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ManuallyWrittenSerializationAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class InitAfterLoadAttribute : Attribute
    {
        public InitAfterLoadAttribute(InitPriority priority) { }
    }

    internal sealed record ClassStart(Type Type, int Id);

    public sealed class BlobWriter
    {
        private readonly List<object> m_blob = new List<object>();
        private readonly Dictionary<object, int> m_ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Queue<Action> m_pending = new Queue<Action>();

        public bool TryStartClassSerialization(object value)
        {
            bool isNew = !m_ids.TryGetValue(value, out int id);
            if (isNew)
                m_ids.Add(value, id = m_ids.Count);
            m_blob.Add(new ClassStart(value.GetType(), id));
            return isNew;
        }

        public void EnqueueDataSerialization(object value, Action<object, BlobWriter> serialize) =>
            m_pending.Enqueue(() => serialize(value, this));

        public void WriteInt(int value) => m_blob.Add(value);

        public void WriteGeneric<T>(T value) => m_blob.Add(value);

        /// <summary>Writes the enqueued data and returns the blob.</summary>
        public object[] Finish()
        {
            while (m_pending.Count > 0)
                m_pending.Dequeue()();
            return m_blob.ToArray();
        }
    }

    public sealed class BlobReader
    {
        private readonly object[] m_blob;
        private int m_position;
        private readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();
        private readonly Queue<Action> m_pending = new Queue<Action>();
        private readonly List<(object Owner, string Method, InitPriority Priority)> m_initAfterLoad = new List<(object, string, InitPriority)>();

        public BlobReader(object[] blob)
        {
            m_blob = blob;
        }

        private object next() => m_blob[m_position++];

        public bool TryStartClassDeserialization<T>(out T result)
        {
            var start = (ClassStart)next();
            bool isNew = !m_objects.TryGetValue(start.Id, out object value);
            if (isNew)
                m_objects.Add(start.Id, value = RuntimeHelpers.GetUninitializedObject(start.Type));
            result = (T)value;
            return isNew;
        }

        public void EnqueueDataDeserialization(object value, Action<object, BlobReader> deserialize) =>
            m_pending.Enqueue(() => deserialize(value, this));

        public int ReadInt() => (int)next();

        public T ReadGenericAs<T>() => (T)next();

        public void SetField(object owner, string fieldName, object value) =>
            owner.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(owner, value);

        public void RegisterInitAfterLoad(object owner, string methodName, InitPriority priority) =>
            m_initAfterLoad.Add((owner, methodName, priority));

        /// <summary>Reads the enqueued data, then runs the init-after-load methods, highest priority first.</summary>
        public void Finish()
        {
            while (m_pending.Count > 0)
                m_pending.Dequeue()();
            foreach (var init in m_initAfterLoad.OrderByDescending(x => x.Priority))
                init.Owner.GetType().GetMethod(init.Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Invoke(init.Owner, null);
        }
    }
}
