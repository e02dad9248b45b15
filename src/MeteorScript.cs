/*
 * Drives one pooled meteor. Each activation re-rolls its sprite, size, hit count, fall speed and
 * spin, with a 5% chance of becoming the single diamond. While the game runs, the meteor falls and
 * spins until it drops off the bottom, is shot down or hits the player. Kills reuse a shared ring
 * of explosion objects and report score, diamonds and sounds through SpaceShooterScript.Instance.
 */
using UnityEngine;

public class MeteorScript : MonoBehaviour
{
    private float randomScale;
    private Vector3 speed;
    private float rotationSpeed;
    private int lives;
    /// <summary>
    /// Shared by all meteors so that at most one diamond is out at a time; whichever code retires
    /// the diamond must clear it.
    /// </summary>
    public static bool hasDiamondActive;

    private SpriteRenderer thisRend;


    void Awake()
    {
        thisRend = GetComponent<SpriteRenderer>();
    }

    void OnEnable()
    {
        thisRend.sprite = SpaceShooterScript.staticMeteorSprites[Random.Range(0, SpaceShooterScript.staticMeteorSprites.Length)];
        randomScale = Random.Range(0.3f, 1f);

        // Bigger meteors take more hits: a scale from 0.3 to below 0.5 gives 1, from 0.5 to below
        // 0.7 gives 2, and 0.7 or more gives 3.
        if (randomScale < 0.5f)
            lives = 1;
        else if (randomScale >= 0.5f && randomScale < 0.7f)
            lives = 2;
        else
            lives = 3;

        // A diamond keeps the lives rolled above but is drawn at the smallest scale.
        if (Random.Range(0, 100) < 5 && !hasDiamondActive)
        {
            hasDiamondActive = true;
            thisRend.sprite = SpaceShooterScript.Instance.diamondSprite;
            randomScale = 0.3f;
        }

        transform.localScale = new Vector2(randomScale, randomScale);
        // Speeds are negative, so adding this vector each frame moves the meteor down, per frame
        // rather than scaled by deltaTime.
        speed = new Vector3(0, Random.Range(SpaceShooterScript.meteorMinSpeed, SpaceShooterScript.meteorMaxSpeed), 0);

        if (Random.Range(0, 2) == 0)
        {
            rotationSpeed = Random.Range(25f, 50f);
        }
        else
        {
            rotationSpeed = Random.Range(-25f, -50f);
        }
    }

    void Update()
    {
        if (SpaceShooterScript.gameOn)
        {
            transform.position += speed;
            transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);

            if (transform.localPosition.y < -27)
            {
                if (thisRend.sprite == SpaceShooterScript.Instance.diamondSprite)
                    hasDiamondActive = false;
                gameObject.SetActive(false);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.transform.tag == "Ball")
        {
            lives--;
            thisRend.color = Color.red;
            CancelInvoke("SetColorBackToNormal");
            Invoke("SetColorBackToNormal", 0.2f);

            if (lives <= 0)
            {
                // particleCounter walks the explosion array as a ring, and toggling the object off
                // and on restarts its effect at the new spot.
                if (SpaceShooterScript.particleCounter >= SpaceShooterScript.staticMeteorExplosions.Length)
                {
                    SpaceShooterScript.particleCounter = 0;
                }

                SpaceShooterScript.staticMeteorExplosions[SpaceShooterScript.particleCounter].SetActive(false);
                SpaceShooterScript.staticMeteorExplosions[SpaceShooterScript.particleCounter].transform.position = transform.position;
                SpaceShooterScript.staticMeteorExplosions[SpaceShooterScript.particleCounter].SetActive(true);
                SpaceShooterScript.particleCounter++;

                gameObject.SetActive(false);

                if (thisRend.sprite == SpaceShooterScript.Instance.diamondSprite)
                {
                    hasDiamondActive = false;
                    SpaceShooterScript.Instance.AddOneDiamond();
                }
                else
                {
                    SpaceShooterScript.Instance.AddOneScore();
                }

                // Both bounds are negative, so lowering them makes later meteors fall faster.
                // After 10 kills, the starting range of -0.1 to -0.15 becomes -0.14 to -0.21.
                SpaceShooterScript.meteorMinSpeed -= 0.004f;
                SpaceShooterScript.meteorMaxSpeed -= 0.006f;

                SpaceShooterScript.Instance.PlayRockDestroyed();
            }
            else
            {
                SpaceShooterScript.Instance.PlayRockHit();
            }

            // The bullet is deactivated on every hit, whether or not the meteor survives.
            coll.gameObject.SetActive(false);
        }
        else if (coll.transform.name == "Player")
        {
            SpaceShooterScript.Instance.RemoveOneLife();
            coll.GetComponent<SpriteRenderer>().color = Color.red;
            CancelInvoke("SetPlayerColorBackToNormal");
            Invoke("SetPlayerColorBackToNormal", 0.2f);

            if (thisRend.sprite == SpaceShooterScript.Instance.diamondSprite)
                hasDiamondActive = false;
            gameObject.SetActive(false);
        }
    }

    void SetColorBackToNormal()
    {
        thisRend.color = Color.white;
    }

    void SetPlayerColorBackToNormal()
    {
        // Clears the red tint by setting the renderer on SpaceShooterScript.Instance back to
        // white.
        SpaceShooterScript.Instance.GetComponent<SpriteRenderer>().color = Color.white;
    }
}
