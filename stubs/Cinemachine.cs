// Stand-in for the Cinemachine package (namespace Cinemachine, 2.x API): not the package itself; only the members this game calls, written from its callers.
// No camera is driven: the settings are kept so a run or a test can read them.

using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int Priority = 10;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase { }

    public struct AxisState
    {
        public bool m_InvertInput;
    }

    public class CinemachineFreeLook : CinemachineVirtualCameraBase
    {
        public AxisState m_YAxis;
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        /// <summary>The members, in the order they were added (an array, as in Cinemachine).</summary>
        public Target[] m_Targets = new Target[0];

        public void AddMember(Transform t, float weight, float radius)
        {
            var targets = new Target[m_Targets.Length + 1];
            System.Array.Copy(m_Targets, targets, m_Targets.Length);
            targets[m_Targets.Length] = new Target { target = t, weight = weight, radius = radius };
            m_Targets = targets;
        }
    }

    public class CinemachineBrain : MonoBehaviour { }
}
