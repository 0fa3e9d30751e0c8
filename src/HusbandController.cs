/*
 * Moves this object each frame between the player and the nearest Goals-tagged object, turning it
 * at most 10 degrees toward a target and setting its velocity along local up. With the player
 * within 10 units, it heads for the nearest goal at speed 7 if that goal is under 6 units away.
 * Otherwise it heads for a point offset (1.5, 1.5) from the player at speed 4. Farther from the
 * player, it closes in at speed 20. The player is looked up once in Start, the goals every frame.
 */
using UnityEngine;

public class HusbandController : MonoBehaviour
{
    GameObject player;
    GameObject[] goals;
    public float distanceGoal;
    // Use this for initialization
    void Start ()
    {
        // If no Player exists at Start, player stays null and Update never moves the object.
        if (GameObject.FindGameObjectsWithTag("Player") != null)
        {
            player = GameObject.FindGameObjectWithTag("Player");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (GameObject.FindGameObjectsWithTag("Goals") != null)
        {
            goals = GameObject.FindGameObjectsWithTag("Goals");
        }

        // 1000 acts as no goal: with an empty goals array it stays above 6, so the goal branch is
        // skipped and indexGoal goes unused.
        distanceGoal = 1000.0f;
        int indexGoal = 0;
        if (goals != null && player!=null)
        {
            for (int i = 0; i < goals.Length; i++)
            {
                float d = (this.transform.position - goals[i].transform.position).magnitude;
                if (d < distanceGoal)
                {
                    distanceGoal = d;
                    indexGoal = i;
                }
            }
            float dplayer = (this.transform.position - player.transform.position).magnitude;
            if (dplayer < 10.0f)
            {
                if (distanceGoal < 6.0f)
                {
                    Vector3 diff = goals[indexGoal].transform.position - this.transform.position;
                    // Subtracting 90 degrees points local up, the movement direction, along diff.
                    float rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
                    Quaternion target = Quaternion.AngleAxis(rot, Vector3.forward);
                    this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, target, 10.0f);
                    // The velocity is rebuilt in local space: fixed forward speed, sideways part
                    // dropped, spin stopped.
                    Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody2D>().velocity);
                    vel.y = 7;
                    vel.x = 0;
                    this.GetComponent<Rigidbody2D>().velocity = this.transform.TransformDirection(vel);
                    this.GetComponent<Rigidbody2D>().angularVelocity = 0f;
                }
                else
                {
                    Vector3 diff = (player.transform.position - this.transform.position)+new Vector3(1.5f, 1.5f, 0);
                    float rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
                    Quaternion target = Quaternion.AngleAxis(rot, Vector3.forward);
                    this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, target, 10.0f);
                    Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody2D>().velocity);
                    vel.y = 4;
                    vel.x = 0;
                    this.GetComponent<Rigidbody2D>().velocity = this.transform.TransformDirection(vel);
                    this.GetComponent<Rigidbody2D>().angularVelocity = 0f;
                }
            }
            else
            {
                Vector3 diff = player.transform.position - this.transform.position;
                float rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
                Quaternion target = Quaternion.AngleAxis(rot, Vector3.forward);
                this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, target, 10.0f);
                Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody2D>().velocity);
                vel.y = 20;
                vel.x = 0;
                this.GetComponent<Rigidbody2D>().velocity = this.transform.TransformDirection(vel);
                this.GetComponent<Rigidbody2D>().angularVelocity = 0f;
            }
        }
        else if(player!=null)
        {
            // Reached only while goals is still null; the object then follows the player at speed
            // 4.
            Vector3 diff = player.transform.position - this.transform.position;
            float rot = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - 90f;
            Quaternion target = Quaternion.AngleAxis(rot, Vector3.forward);
            this.transform.rotation = Quaternion.RotateTowards(this.transform.rotation, target, 10.0f);
            Vector3 vel = this.transform.InverseTransformDirection(this.GetComponent<Rigidbody2D>().velocity);
            vel.y = 4;
            vel.x = 0;
            this.GetComponent<Rigidbody2D>().velocity = this.transform.TransformDirection(vel);
            this.GetComponent<Rigidbody2D>().angularVelocity = 0f;
        }
    }
}
