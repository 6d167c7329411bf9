// Stands in for UnityEngine's script attributes; RequireComponent is honoured by AddComponent.
using System;

namespace UnityEngine
{
    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        internal Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
