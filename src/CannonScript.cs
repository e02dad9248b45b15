using UnityEngine;

/// <summary>
/// One of the two cannons in the ball-shoot mini-game. BallShootMain enables only the active
/// cannon; while the game is on and no ball is in flight, that cannon turns toward the touch and
/// fires BallShootMain's ball along its barrel when the touch is released.
/// </summary>
public class CannonScript : MonoBehaviour
{
    /// <summary>
    /// Static so CannonballScript can clear it when the ball lands, whichever cannon fired it.
    /// </summary>
    public static bool isBallThrown;

    /// <summary>
    /// Tip of the barrel; the ball starts here.
    /// </summary>
    public Transform cannonMouth;

    /// <summary>
    /// Parent of the aiming dots, a child of the cannon laid out along the barrel so the dots turn
    /// with it.
    /// </summary>
    public GameObject dots;

    /// <summary>
    /// Launch speed. Like the drop-the-ball launch, it is the same whatever the touch distance;
    /// only the direction comes from the touch.
    /// </summary>
    public float shootForce = 10f;

    private Vector2 shootDirection;
    private bool isAiming;

    void Awake()
    {
        // Static, so it is reset on each load in case the scene was left with a ball in flight.
        isBallThrown = false;
    }

    void Update()
    {
        // Only the enabled cannon runs Update, so only the active cannon aims and fires; a tap on
        // the open exit menu fires nothing.
        if (BallShootMain.gameOn && !isBallThrown && !BallShootMain.Instance.exitMenu.activeSelf)
        {
            dots.SetActive(true);

            if (Input.GetMouseButton(0))
            {
                // The barrel points from the cannon toward the touch; the -90 turns a right-facing
                // angle into the sprite's up direction, which is the barrel.
                Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 direction = touchPos - (Vector2)transform.position;
                float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle - 90, Vector3.forward);
                shootDirection = direction.normalized;
                isAiming = true;
            }
            else if (Input.GetMouseButtonUp(0) && isAiming)
            {
                // A release fires only after the touch has aimed this turn, so the shot always
                // goes where the barrel was last turned.
                Shoot();
            }
        }
    }

    private void Shoot()
    {
        GameObject ball = BallShootMain.Instance.ball;

        ball.transform.position = cannonMouth.position;
        ball.SetActive(true);
        ball.GetComponent<CircleCollider2D>().enabled = true;
        // Set directly rather than as an impulse, so the speed doesn't depend on the ball's mass
        // or on velocity left over from the last shot.
        ball.GetComponent<Rigidbody2D>().velocity = shootDirection * shootForce;

        BallShootMain.Instance.PlayShotSound();

        // One shot per turn, until CannonballScript clears the flag when the ball lands.
        isBallThrown = true;
        isAiming = false;
        DeactivateDots();
    }

    public void DeactivateDots()
    {
        dots.SetActive(false);
    }
}
