// Stands in for UnityEngine's SerializeField attribute; it only marks code here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
