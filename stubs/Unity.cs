// Stand-in for Captain of Industry's Unity layer (Mafi.Unity): not the game, only what the mod calls.
// There is no art and no renderer here: prefabs are empty GameObjects and styling does nothing.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Mafi.Base.Prototypes.Buildings;
using Mafi.Core.Entities.Static;
using Mafi.Localization;
using Mafi.Unity.UiToolkit.Component;
using Mafi.Unity.UiToolkit.Library;
using UnityEngine;

namespace Mafi.Unity
{
    public static class AssetsDb
    {
        /// <summary>With no art here: an empty GameObject named after the prefab's path.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameObject GetClonedPrefabOrEmptyGo(string prefabPath) => new GameObject(prefabPath);
    }
}

namespace Mafi.Unity.Entities
{
    public class EntityMb : MonoBehaviour
    {
        public IStaticEntity Entity { get; internal set; }
    }
}

namespace Mafi.Unity.Entities.Static
{
    using Mafi.Unity.Entities;

    public static class LayoutEntityMbFactory
    {
        /// <summary>Loads the entity's prefab and adds the EntityMb that holds the entity.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EntityMb Create(IStaticEntity entity)
        {
            EntityMb entityMb = AssetsDb.GetClonedPrefabOrEmptyGo(entity.Prototype.Graphics.PrefabPath).AddComponent<EntityMb>();
            entityMb.Entity = entity;
            return entityMb;
        }
    }
}

namespace Mafi.Unity.UiToolkit
{
    public readonly record struct Px(float Value);

    public static class UiComponentExtensions
    {
        public static Px pt(this int value) => new Px(value);
        public static T MarginLeftRight<T>(this T component, Px margin) where T : UiComponent => component;
        public static T MinDigits<T>(this T display, int digits) where T : Display => display;
        public static T Large<T>(this T display) where T : Display => display;
    }
}

namespace Mafi.Unity.UiToolkit.Component
{
    public class UiComponent
    {
        private readonly List<UiComponent> m_children = new List<UiComponent>();
        private UiComponent m_parent;

        public int ChildrenCount => m_children.Count;
        public UiComponent this[int index] => m_children[index];

        public void Add(UiComponent child)
        {
            child.m_parent = this;
            m_children.Add(child);
        }

        public void RemoveFromHierarchy()
        {
            m_parent?.m_children.Remove(this);
            m_parent = null;
        }
    }

    public class Row : UiComponent { }

    public class Label : UiComponent
    {
        private readonly LocStrFormatted m_text;

        public Label(LocStrFormatted text)
        {
            m_text = text;
        }

        public LocStrFormatted GetText() => m_text;
    }
}

namespace Mafi.Unity.UiToolkit.Library
{
    public enum DisplayState { Normal, Positive, Negative }

    public class Display : UiComponent
    {
        public string Text { get; private set; }
        public DisplayState CurrentState { get; private set; }

        public Display Value(LocStrFormatted value)
        {
            Text = value.Value;
            return this;
        }

        public Display Value(Percent value) => Value(value.ToStringRounded().AsLoc());

        public Display State(DisplayState state)
        {
            CurrentState = state;
            return this;
        }
    }

    public class DisplayWithIcon : Display
    {
        public string IconPath { get; private set; }

        public DisplayWithIcon(string iconPath)
        {
            IconPath = iconPath;
        }

        public DisplayWithIcon IconValue(string iconPath)
        {
            IconPath = iconPath;
            return this;
        }
    }

    public class VerticalDivider : UiComponent { }
}

namespace Mafi.Unity.Ui.Inspectors
{
    public abstract class BaseInspector<T> where T : class
    {
        /// <summary>The entity that the player selected; the game sets it before it opens the inspector.</summary>
        public T Entity { get; set; }
        public UiComponent Body { get; } = new UiComponent();

        /// <summary>The game calls it when the inspector opens.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Activate() { }
    }
}

namespace Mafi.Unity.Ui.Library.Inspectors
{
    using Mafi.Core.Tr;
    using Mafi.Unity.Ui.Inspectors;

    /// <summary>The game's statue inspector: its body holds the global-effect row.</summary>
    public sealed class StatueInspector : BaseInspector<Statue>
    {
        public StatueInspector()
        {
            Row globalEffect = new Row();
            globalEffect.Add(new Display());
            globalEffect.Add(new VerticalDivider());
            globalEffect.Add(new Label(Tr.GlobalEffect.TranslatedString.AsLoc()));
            Body.Add(globalEffect);
        }
    }
}

namespace Mafi.Unity.UserInterface { internal static class Empty { } }
