/*
 * Eases this object toward a point taken from the player's controller every frame and mirrors it
 * horizontally to face that point.
 */
using UnityEngine;

public class FlyFollowBeha : MonoBehaviour
{
    public Transform target;

    public float xAxis;
    public float yAxis;
    public Vector2 direction;

    void OnEnable()
    {
        target = GameController.gameVariables.player.GetComponent<PlayerController>().flytran;
    }

    void Update()
    {
        direction = transform.position - target.transform.position;

        Moving();

        // Direction is own position minus the target's, so positive x means the target lies to the
        // left; at exactly zero the last facing is kept.
        if (direction.x > 0f)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        else if (direction.x < 0f)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    void Moving()
    {
        transform.position = Vector2.Lerp(transform.position, target.position,  Time.deltaTime*2f);
    }
}
