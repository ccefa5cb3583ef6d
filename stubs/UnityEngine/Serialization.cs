// Stands in for the Unity engine's serialization, which the stand-in has no scene or prefab data for.
// Fill: where Unity would fill a serialized field (public, or [SerializeField]; not [NonSerialized]; an
// object reference not [HideInInspector]) of a MonoBehaviour from scene/prefab data, a null one gets a
// blank placeholder: a GameObject/Transform/component field a child GameObject named after the field
// (holding that component), an art field (Material, Texture, ...) a new blank instance, a [Serializable]
// class a new instance (its fields filled the same way), a null array/List an empty one. Filling
// happens when the behaviour is added (after a scene builder returns, for the objects the builder
// made), before Awake, and stops at MaxDepth levels of placeholders.
// Instantiate: clones the hierarchy; a component's serialized fields are copied (engine components:
// all their fields), references into the original hierarchy pointing at the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        /// <summary>
        /// Unity's own limit on nested serialized classes is ten levels; here both class nesting
        /// and chains of placeholders stop at three.
        /// </summary>
        const int MaxDepth = 3;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Assembly Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, Type> s_Concrete = new Dictionary<Type, Type>();

        static bool Has(MemberInfo m, string attribute)
        {
            // An attribute counts by its simple name alone, so an attribute class of that name
            // from any namespace matches; Unity checks for its own attribute type.
            return m.CustomAttributes.Any(a => a.AttributeType.Name == attribute || a.AttributeType.Name == attribute + "Attribute");
        }

        /// <summary>The fields Unity serializes for an own-code type (up to the engine base class).</summary>
        static FieldInfo[] Serialized(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t.Assembly != Engine && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || Has(f, "SerializeField")) && IsSerializable(f.FieldType)) l.Add(f);
            return s_Fields[type] = l.ToArray();
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return IsSerializableClass(t) || (t.IsValueType && (t.Assembly == Engine || t.IsDefined(typeof(SerializableAttribute), false)) && t.Assembly != typeof(object).Assembly);
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == Engine);
        }

        /// <summary>The type itself, or for an abstract type its first concrete subclass in the same assembly.</summary>
        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (!s_Concrete.TryGetValue(t, out var c))
                s_Concrete[t] = c = t.Assembly.GetTypes().Where(x => !x.IsAbstract && !x.IsGenericTypeDefinition && t.IsAssignableFrom(x)).OrderBy(x => x.FullName).FirstOrDefault();
            return c;
        }

        internal static object New(Type t)
        {
            var o = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            if (o is Object u) u.Renew();
            return o;
        }

        // ---- filling ----

        internal static void Fill(MonoBehaviour b)
        {
            if (b.m_Filled) return;
            b.m_Filled = true;
            if (b.m_FillDepth < MaxDepth) FillFields(b, b.GetType(), b.m_GameObject, b.m_FillDepth + 1, 0);
        }

        static void FillFields(object target, Type type, GameObject owner, int depth, int nest)
        {
            foreach (var f in Serialized(type))
            {
                var ft = f.FieldType;
                if (typeof(Object).IsAssignableFrom(ft) && Has(f, "HideInInspector")) continue;
                var v = f.GetValue(target);
                if (v != null)
                {
                    if (IsSerializableClass(ft) && nest < MaxDepth) FillFields(v, v.GetType(), owner, depth, nest + 1);
                    continue;
                }
                if (typeof(Object).IsAssignableFrom(ft)) v = Placeholder(ft, f.Name, owner, depth);
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (IsList(ft)) v = Activator.CreateInstance(ft);
                else if (IsSerializableClass(ft) && nest < MaxDepth && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    FillFields(v, ft, owner, depth, nest + 1);
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        static Object Placeholder(Type ft, string name, GameObject owner, int depth)
        {
            var ct = ft == typeof(GameObject) || ft == typeof(Transform) ? null : Concrete(ft);
            if (ct == null && ft != typeof(GameObject) && ft != typeof(Transform)) return null;
            if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
            {
                var asset = (Object)New(ct);
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name, owner.m_Asset);
            go.m_Transform.SetParent(owner.m_Transform, false);
            if (ct == null) return ft == typeof(GameObject) ? (Object)go : go.m_Transform;
            int saved = Host.s_FillDepth;
            Host.s_FillDepth = depth;
            try { return go.AddComponent(ct); }
            finally { Host.s_FillDepth = saved; }
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                var assetMap = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
                for (var k = original.GetType(); k != typeof(Object); k = k.BaseType) CopyFields(k, original, copy, assetMap);
                copy.Renew();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var src = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clones = new List<MonoBehaviour>();
            var root = CloneTree(src, map, clones);
            foreach (var kv in map.ToArray()) if (kv.Key is Component c && !(c is Transform)) CopyComponent(c, (Component)kv.Value, map);
            root.name = src.name + "(Clone)";
            var t = root.m_Transform;
            if (parent != null) t.SetParent(parent, false);
            if (parent == null || worldSpace) { t.position = src.m_Transform.position; t.rotation = src.m_Transform.rotation; }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            Host.Added(clones);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<MonoBehaviour> clones)
        {
            var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            go.m_Active = src.m_Active;
            var st = src.m_Transform;
            var t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[src] = go;
            map[st] = t;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var n = (Component)New(c.GetType());
                go.Attach(n);
                map[c] = n;
                if (n is MonoBehaviour b) clones.Add(b);
            }
            foreach (var ch in st.m_Children)
            {
                var cg = CloneTree(ch.m_GameObject, map, clones);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            foreach (var f in Serialized(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), map, false));
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                if (t.Assembly == Engine) CopyFields(t, src, dst, map);
        }
        static void CopyFields(Type t, object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in t.GetFields(Declared)) f.SetValue(dst, Copy(f.GetValue(src), map, true));
        }

        /// <summary>A field value as the clone gets it: objects of the cloned hierarchy mapped, containers and plain data copied.</summary>
        static object Copy(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsValueType || v is string) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, engine), i);
                return na;
            }
            if (IsList(t) || (engine && v is IDictionary && t.IsGenericType))
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (n is IList nl) foreach (var e in (IList)v) nl.Add(Copy(e, map, engine));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[e.Key] = Copy(e.Value, map, engine);
                return n;
            }
            if (t.Assembly == Engine && engine && !typeof(Delegate).IsAssignableFrom(t))
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (var k = t; k != null && k != typeof(object); k = k.BaseType) CopyFields(k, v, n, map);
                return n;
            }
            if (IsSerializableClass(t))
            {
                var n = New(t);
                // Mapping the source first keeps two fields that hold one instance sharing one
                // copy in the clone; Unity serializes such a class inline by value, so its clone
                // gets two separate copies.
                map[v] = n;
                foreach (var f in Serialized(t)) f.SetValue(n, Copy(f.GetValue(v), map, false));
                return n;
            }
            return engine ? v : null;
        }
    }
}
