// Stand-in for the Universal Render Pipeline packages (com.unity.render-pipelines.core / .universal: volumes and the Vignette override): not the packages themselves; only the members this game calls, written from its callers.
// Nothing is rendered: volume settings are kept so a run or a test can read them.

using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile;
    }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                if (c != null && c.GetType() == typeof(T))
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        /// <summary>Adds a new component of type T; overrides sets every parameter's overrideState.</summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            if (TryGet(out T _)) throw new InvalidOperationException("Component already exists in the volume");
            T component = ScriptableObject.CreateInstance<T>();
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) is VolumeParameter parameter) parameter.overrideState = overrides;
            }
            components.Add(component);
            return component;
        }
    }

    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public abstract class VolumeParameter
    {
        public bool overrideState;
    }

    public class VolumeParameter<T> : VolumeParameter
    {
        protected T m_Value;

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    public class ClampedFloatParameter : VolumeParameter<float>
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
            : base(Mathf.Clamp(value, min, max), overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, min, max); }
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class Vignette : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
        public ClampedFloatParameter smoothness = new ClampedFloatParameter(0.2f, 0f, 1f);
    }
}
