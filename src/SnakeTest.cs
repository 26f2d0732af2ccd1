/*
 * Drives a chain of sprites as a snake: the leader moves a fixed step every frame in the last
 * arrow-key direction and turns to face it, while each follower eases toward the position its
 * target recorded.
 */
using UnityEngine;

public class SnakeTest : MonoBehaviour
{
    [SerializeField]
    private bool isLeader;
    [SerializeField]
    private SnakeTest targ;

    Vector3 direction = Vector3.up;

    /// <summary>
    /// Units moved per frame; it is not scaled by Time.deltaTime, so ground covered depends on
    /// frame rate.
    /// </summary>
    float speed = .01f;
    public Vector3 oldPos = Vector3.zero;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isLeader)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                direction = Vector3.up;
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                direction = Vector3.right;
                transform.rotation = Quaternion.Euler(0, 0, -90);
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                direction = Vector3.left;
                transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                direction = Vector3.down;
                transform.rotation = Quaternion.Euler(0, 0, 180);
            }
            transform.position += direction * speed;
            oldPos = transform.position;
        }
        else
        {
            // With a factor of Time.deltaTime * 2 at 60 fps (about 0.033), each frame closes
            // roughly 3% of the remaining gap, so followers trail smoothly behind the leader.
            transform.position = Vector3.Lerp(transform.position, targ.oldPos, Time.deltaTime * 2);
        }
    }
}
