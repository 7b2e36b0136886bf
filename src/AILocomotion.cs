/*
 * Sets the animator's Speed parameter each frame from the NavMeshAgent: the agent's velocity while
 * it has a path, a fixed 1.6 while it turns in place, and 0 when idle or paused.
 */
using UnityEngine;
using UnityEngine.AI;

public class AILocomotion : MonoBehaviour
{

    private NavMeshAgent agent;
    private Animator animator;
    private Quaternion previousRotation;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        previousRotation = transform.rotation;

    }

    // Update is called once per frame
    void Update()
    {
        // A paused game has a deltaTime of 0, so returning here avoids dividing by it below.
        // previousRotation is not updated while paused.
        if (Time.timeScale == 0)
        {
            animator.SetFloat("Speed", 0);
            return;
        }

        // Degrees per second; for example, 5 degrees over a 0.02 s frame gives 250, well above the
        // 0.1 threshold.
        float turnSpeed = Quaternion.Angle(previousRotation, transform.rotation) / Time.deltaTime;
        previousRotation = transform.rotation;
        if (agent.hasPath)
        {
            animator.SetFloat("Speed", agent.velocity.magnitude);
        }
        else if (turnSpeed > .1f)
        {
            animator.SetFloat("Speed", 1.6f);
        }
        else
        {
            animator.SetFloat("Speed", 0);
        }
    }
}
