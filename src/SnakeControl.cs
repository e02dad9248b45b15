/*
 * Steers the head of a snake whose body segments are the siblings under one parent, so the
 * parent's child count is both length and lives. While moving up, it speeds along y and follows a
 * held pointer in x. Touching a numbered block stops it and wears the block down one point every
 * three frames, spending a tail segment each time. Clearing the block resumes movement and
 * requests the next block group; running out of segments ends the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class SnakeControl : MonoBehaviour
{
    public float playeryerSpeed;
    public float playerY;

    public static float playerLeftClampX;
    public static float playerRightClampX;

    public static float offset;

    private Transform parent;

    public SnakeCamControl levelGenerator;

    public ParticleSystem killEffect;

    public GameObject bodyPrefab;

    private Vector3 startPos;

    private float posy;

    private int frameCounter;

    private int childCtrl;

    private float speed;
    public static bool moveUp;

    private float yPosOfCollObj;
    private int blockValue;
    private TextMesh blockText;

    private int numberOfHits;


    private GameObject goToDestroy;

    void Start()
    {
        // The sibling right after the head sets the segment spacing stored in offset, and is then
        // removed.
        offset = Vector3.Distance(transform.position, transform.parent.GetChild(transform.GetSiblingIndex() + 1).position);
        Destroy(transform.parent.GetChild(transform.GetSiblingIndex() + 1).gameObject);
        // Clamp bounds are the screen edges in world units, pulled in by half a unit on each side.
        playerLeftClampX = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2f, 0)).x + 0.5f;
        playerRightClampX = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2f, 0)).x - 0.5f;
        posy = transform.position.y;
        parent = transform.parent;
        speed = 0.05f;
    }

    public void StartGame()
    {
        for (int i = 0; i < 4; i++)
        {
            var g = Instantiate(bodyPrefab);
            g.transform.SetParent(parent);
            g.transform.rotation = Quaternion.identity;
            g.transform.localScale = transform.localScale;
        }

        transform.position = new Vector2(0, playerY);
        goToDestroy = null;
        moveUp = true;
        speed = 0.05f;
    }

    private Vector2?[] oldTouchPositionsM = {
 null,
 null};

    void Update()
    {
        if (SnakeCamControl.gameOn)
        {
            SnakeCamControl.s_lifesDisplay.text = parent.childCount.ToString();
            if (moveUp)
            {
                speed += 0.0001f;
                // Speed grows by 0.0001 per frame up to 0.2 units per frame, so starting from 0.05
                // it reaches the cap after 1500 frames.
                speed = Mathf.Clamp(speed, 0, 0.2f);
                posy += speed;

                if (Input.GetMouseButtonDown(0))
                {
                    oldTouchPositionsM[0] = null;
                }
                else if (Input.GetMouseButton(0))
                {
                    if (oldTouchPositionsM[0] == null )
                    {
                        oldTouchPositionsM[0] = Input.mousePosition;
                        oldTouchPositionsM[1] = null;
                    }

                    // Only x survives this lerp, because the clamp at the end of Update replaces y
                    // with posy and z with 0.
                    transform.position =
                        Vector3.Lerp(transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition), playeryerSpeed * Time.deltaTime);
                    oldTouchPositionsM[0] = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    oldTouchPositionsM[0] = null;
                }
            }
            else if (goToDestroy != null)
            {
                frameCounter++;
                // One point of the block is removed every third frame while the head is held
                // against it.
                if (frameCounter >= 3)
                {
                    frameCounter = 0;

                    numberOfHits++;
                    int number = blockValue - numberOfHits;
                    goToDestroy.name = number.ToString();
                    blockText.text = number.ToString();

                    // The head itself is a child of parent, so more than one child means a tail
                    // segment can be spent. A block of 3 met with 5 children leaves 2.
                    if (parent.childCount > 1)
                    {
                        killEffect.Emit(Random.Range(20, 35));
                        SnakeCamControl.Instance.PlayObstacleHit();

                        Destroy(parent.GetChild(parent.childCount - 1).gameObject);
                    }
                    else
                    {
                        killEffect.Emit(Random.Range(20, 35));

                        moveUp = false;
                        SnakeCamControl.s_lifesDisplay.text = "0";
                        SnakeCamControl.Instance.GameOver();
                    }

                    // Once the count reaches zero, every collider in the block's row is disabled
                    // so the head passes the rest of that row, and the next block group is placed.
                    if (number == 0)
                    {
                        moveUp = true;
                        var blockRow = goToDestroy.transform.parent;
                        for (int i = 0; i < blockRow.childCount; i++)
                        {
                            blockRow.GetChild(i).GetComponent<BoxCollider2D>().enabled = false;
                        }

                        goToDestroy.SetActive(false);
                        SnakeCamControl.Instance.ObstaclePassed();
                        SnakeCamControl.Instance.AddOneScore();
                        levelGenerator.PositionBlockGroup();
                    }
                }
            }

            transform.position = new Vector3(Mathf.Clamp(transform.position.x, playerLeftClampX, playerRightClampX), posy, 0);
        }
    }


    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "hehe")
        {
            frameCounter = 0;
            yPosOfCollObj = coll.transform.position.y;
            moveUp = false;
            // The block's value is read from its name, which must be a plain integer or int.Parse
            // throws; its first child holds the TextMesh showing the count.
            blockValue = int.Parse(coll.name);
            blockText = coll.transform.GetChild(0).GetComponent<TextMesh>();
            numberOfHits = 0;
            goToDestroy = coll.gameObject;
        }
        else if (coll.name == "Diamond")
        {
            coll.gameObject.SetActive(false);
            SnakeCamControl.Instance.AddOneGem();
        }
        else if (coll.tag == "Ball")
        {
            int value = int.Parse(coll.name);
            SnakeCamControl.Instance.AddOneScore();
            // A ball named 3 adds three segments, each placed under the head's parent with the
            // head's scale and no rotation.
            for (int i = 0; i < value; i++)
            {
                var g = Instantiate(bodyPrefab);
                g.transform.SetParent(parent);
                g.transform.rotation = Quaternion.identity;
                g.transform.localScale = transform.localScale;
            }

            SnakeCamControl.Instance.PlayLivesCollected();
            coll.gameObject.SetActive(false);
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.tag == "hehe")
        {
            // Movement resumes only when leaving a block at a different height from the one being
            // worn down, so leaving a neighbour in the same row does not release the head.
            if (coll.transform.position.y != yPosOfCollObj)
            {
                moveUp = true;
            }
        }
    }
}
