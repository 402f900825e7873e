/*
 * Restricts deserialization to the types reachable from one root type. The constructor recursively
 * collects the element type, base type, generic arguments and instance field types of any
 * visibility into a set. BindToType resolves each requested name and returns the type only if it
 * is in the set, or is a core-library generic whose arguments all are; otherwise it throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace GallaNix.Extensions;

/// <summary>
/// 二进制反序列化的类型白名单：只允许目标类型及其字段（含数组元素、泛型参数、基类）中出现的类型，
/// 以及核心库中参数全部在白名单内的泛型类型（如字典的 KeyValuePair 与比较器），其它类型一律拒绝
/// </summary>
internal sealed class TypeGraphBinder : SerializationBinder
{
    private readonly Type root;

    private readonly HashSet<Type> allowed = new HashSet<Type>();

    public TypeGraphBinder(Type root)
    {
        this.root = root;
        Add(root);
    }

    private void Add(Type? type)
    {
        // HashSet.Add returns false for a type already seen, which ends cycles such as a field of
        // its own type.
        if (type == null || !allowed.Add(type))
        {
            return;
        }

        Add(type.GetElementType());
        Add(type.BaseType);
        foreach (Type argument in type.GetGenericArguments())
        {
            Add(argument);
        }

        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Add(field.FieldType);
        }
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type? type = Type.GetType(typeName + ", " + assemblyName);
        if (type != null && (allowed.Contains(type) || type.IsGenericType && type.Assembly == typeof(object).Assembly
                && type.GetGenericArguments().All(allowed.Contains)))
        {
            return type;
        }

        throw new SerializationException($"类型 {typeName} 不属于 {root.FullName}，拒绝反序列化");
    }
}
