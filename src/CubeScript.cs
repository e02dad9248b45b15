/*
 * Drives one block of a stacking game: it slides back and forth between two target points until
 * the player clicks, then trims it to the overlap with the block below, snaps it into place when
 * nearly centred, or drops it and ends the round. StackMain assigns the targets and face colours
 * right after instantiation, and Start derives the slide axis from them. On a placement, delayed
 * Invoke calls hand control back to StackMain to spawn the next block and then remove this
 * component. A falloff piece, when one is cut off, shares the block's parent and is painted in the
 * same face colours.
 */
using UnityEngine;

public class CubeScript : MonoBehaviour
{

    /// <summary>
    /// Both targets are set by StackMain.GenerateCube in the same call that instantiates the block,
    /// so they are in place before Start reads firstTarget.
    /// </summary>
    public Transform firstTarget;
    public Transform secondTarget;
    /// <summary>
    /// The endpoint currently being approached; FixedUpdate swaps it near either end.
    /// </summary>
    Transform target;
    MeshRenderer thisMesh;
    /// <summary>
    /// Face colours copied from StackMain.RandomizeColor and reused so the falloff piece matches
    /// this block.
    /// </summary>
    public Color leftColor, topColor, rightColor;
    
    bool move;
    Vector3[] baseVertices;
    /// <summary>
    /// True when the block slides along local X, so the overlap test and the trim use X; false
    /// means Z.
    /// </summary>
    bool scaleInX;
    /// <summary>
    /// Sorting-order offset of -50 or +150, chosen by which side overhangs; it is added to the
    /// falloff renderer on a trim, or to this block's own renderer on a miss.
    /// </summary>
    int fallOffRenderOreder;
    GameObject fallOff;
    /// <summary>
    /// Cleared on the first click, so each block reacts to only one click.
    /// </summary>
    bool canClick;
    // Start is called before the first frame update
    void Start()
    {
        target = firstTarget;
        thisMesh = GetComponent<MeshRenderer>();
        // A first target that is off zero on the parent's Z axis means the block travels along Z;
        // otherwise it travels along X.
        if (firstTarget.localPosition.z != 0)
        {
            scaleInX = false;
        }
        else
        {
            scaleInX = true;
        }
        canClick = true;
        move = true;

    }
    private void FixedUpdate()
    {
        //Move
        if (move)
        {
            // Switching target within 2 units of either end keeps the block bouncing.
            if (Vector3.Distance(transform.position, firstTarget.position) <= 2)
            {
                target = secondTarget;
            }
            else if (Vector3.Distance(transform.position, secondTarget.position) <= 2)
            {
                target = firstTarget;
            }
            // MoveTowards never overshoots, so the block would stop at the target if the 2-unit
            // check above did not swap it first. Inside FixedUpdate, Time.deltaTime gives the
            // fixed timestep.
            transform.position = Vector3.MoveTowards(transform.position, target.position, StackMain.cubeSpeed * Time.deltaTime);
        }

        //Click
        if (Input.GetMouseButtonDown(0) && canClick)
        {
            canClick = false;
            // Local position is relative to the block below, which is the parent, and blocks are
            // one local unit wide, so an offset under 1 on the slide axis means some overlap: x =
            // 0.3 keeps 0.7 of the block, while x = 1.2 misses entirely.
            if ((Mathf.Abs(transform.localPosition.z) < 1 && !scaleInX) || (Mathf.Abs(transform.localPosition.x) < 1 && scaleInX))
            {
                Mesh cubeMesh;
                cubeMesh = GetComponent<MeshFilter>().mesh;
                
                //Falloff scale
                if ((Mathf.Abs(transform.localPosition.x) > 0.025f || Mathf.Abs(transform.localPosition.z) > 0.025f))
                {
                    //Instantiate fall of
                    fallOff = Instantiate(StackMain.Instance.cubeFalloffPrefab);
                    // Offsets of at most 0.025 on both axes count as a perfect placement and go to
                    // the else branch; anything larger splits the block. The falloff joins the
                    // same parent so its local coordinates line up with this block's.
                    fallOff.transform.SetParent(transform.parent);
                    fallOff.transform.localRotation = Quaternion.identity;

                    if (scaleInX)
                    {
                        //Current Cube scales
                        float scaler = Mathf.Clamp01(Mathf.Abs(1- Mathf.Abs(transform.localPosition.x)));
                        // scaler is the kept fraction: x = 0.3 gives 0.7, so the block shrinks to
                        // 0.7 wide and the falloff gets the remaining 0.3.
                        transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x * scaler), transform.localScale.y, transform.localScale.z);
                        //FallOff Cube scale
                        fallOff.transform.localScale = new Vector3(1 - transform.localScale.x, 1, 1);

                        // Both pieces are recentred so together they cover the block's old span.
                        // For x = 0.3 the kept piece moves to 0.15, spanning -0.2 to 0.5 over the
                        // block below, and the falloff moves to 0.65, spanning 0.5 to 0.8.
                        if (transform.localPosition.x > 0)
                        {
                            //Move current cube
                            transform.localPosition = new Vector3(0.5f - 0.5f * scaler, transform.localPosition.y, transform.localPosition.z);
                            //Move falloff cube
                            fallOff.transform.localPosition = new Vector3(0.5f + 0.5f * (1 - scaler), transform.localPosition.y, transform.localPosition.z);
                            //Calculate renderOrder
                            fallOffRenderOreder = -50;
                        }
                        else
                        {
                            //Move current cube
                            transform.localPosition = new Vector3(-0.5f + 0.5f * scaler, transform.localPosition.y, transform.localPosition.z);
                            //Move falloff cube
                            fallOff.transform.localPosition = new Vector3(-0.5f - 0.5f * (1 - scaler), transform.localPosition.y, transform.localPosition.z);
                            //Calculate renderOrder
                            fallOffRenderOreder = +150;
                        }
                    }
                    else
                    {
                        //Current Cube scales
                        float scaler = Mathf.Clamp01(Mathf.Abs(1- Mathf.Abs(transform.localPosition.z)));
                        // The same split along Z: z = -0.4 gives scaler 0.6, puts the block at
                        // -0.2 and the falloff, with a depth of 0.4, at -0.7.
                        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y,Mathf.Abs(transform.localScale.z * scaler));
                        //FallOff Cube scale
                        fallOff.transform.localScale = new Vector3(1,1, 1- transform.localScale.z);
                        if (transform.localPosition.z > 0)
                        {
                            //Move current cube
                            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.5f - 0.5f * scaler);
                            //Move falloff cube
                            fallOff.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0.5f + 0.5f * (1 - scaler));
                            //Calculate renderOrder
                            fallOffRenderOreder = +150;
                        }
                        else
                        {
                            //Move current cube
                            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -0.5f + 0.5f * scaler);
                            //Move falloff cube
                            fallOff.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y,-0.5f - 0.5f * (1 - scaler));
                            //Calculate renderOrder
                            fallOffRenderOreder = -50;
                        }
                    }

                    // Colouring has to follow the branches above because SetFallofColor reads
                    // fallOffRenderOreder. GenerateNext spawns the next block after 1 s, while the
                    // falloff is still visible, and KillFallOff removes the falloff and this
                    // component after 2 s.
                    SetFallofColor(fallOff);
                    StackMain.Instance.PlayStackInPlace();
                    Invoke("GenerateNext", 1);
                    Invoke("KillFallOff", 2);
                }
                else//right in center
                {               
                    Debug.Log("right in center");
                    // Snaps the block one unit straight above its parent with no trimming, so its
                    // width is kept.
                    transform.localPosition = Vector3.up;
                    StackMain.Instance.StackInCenter();
                    Invoke("GenerateNextIfCenter", 1);
                    
                }          
                // Runs for both trimmed and centred placements; a miss scores nothing.
                StackMain.Instance.AddOneScore();
            }
            else
            {
                //calculate renderOrder
                if (scaleInX)
                {
                    // On a miss the offset goes to this block itself, using the same side rules as
                    // a trim, so it sorts behind or in front as it falls.
                    if(transform.localPosition.x > 0)
                    {
                        fallOffRenderOreder = -50;
                    }
                    else
                    {
                        fallOffRenderOreder = +150;
                    }
                }
                else
                {
                    if (transform.localPosition.z > 0)
                    {
                        fallOffRenderOreder = +150;
                    }
                    else
                    {
                        fallOffRenderOreder = -50;
                    }
                }
                StackMain.Instance.StackFallen();
                thisMesh.sortingOrder += fallOffRenderOreder;
                //Activate rigid body
                Rigidbody rb = gameObject.AddComponent<Rigidbody>();
                // Only Y is left free, so the dropped block falls straight down under gravity
                // without turning or drifting.
                rb.freezeRotation = true;
                rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
                // The fall plays for 1.5 s before the round ends.
                Invoke("GameOver", 1.5f);
            }
            // Every click that reaches this point stops the sliding, whatever the outcome.
            move = false;
        }
    }

    /// <summary>
    /// Paints the falloff piece: it swaps in the shared cube material, shifts the sorting order by
    /// fallOffRenderOreder, and writes this block's three face colours at the same fixed vertex
    /// indices RandomizeColor uses. MeshFilter.mesh gives the object its own mesh instance, so
    /// other blocks are unaffected. Vertices not listed keep the default all-zero Color, and a mesh
    /// with fewer than 20 vertices throws IndexOutOfRangeException.
    /// </summary>
    public void SetFallofColor(GameObject _cube)
    {

        Mesh cubeMesh;
        Vector3[] vertices;
        Color[] colors;
        //Left Side
        cubeMesh = _cube.GetComponent<MeshFilter>().mesh;
        vertices = cubeMesh.vertices;

        _cube.GetComponent<MeshRenderer>().material = StackMain.Instance.cubeMat;
        _cube.GetComponent<MeshRenderer>().sortingOrder += fallOffRenderOreder;

        colors = new Color[vertices.Length];
        colors[0] = leftColor;
        colors[1] = leftColor;
        colors[2] = leftColor;
        colors[3] = leftColor;

        colors[4] = topColor;
        colors[5] = topColor;
        colors[8] = topColor;
        colors[9] = topColor;
        
        colors[16] = rightColor;
        colors[17] = rightColor;
        colors[18] = rightColor;
        colors[19] = rightColor;

        cubeMesh.colors = colors;

    }
    /// <summary>
    /// Destroy(this) removes only the CubeScript component, so the trimmed block stays in the stack
    /// as static geometry.
    /// </summary>
    public void KillFallOff()
    {
        Destroy(fallOff);
        Destroy(this);
    }
    public void GenerateNext()
    {
        StackMain.Instance.GenerateCube();
    }
    /// <summary>
    /// Used after a centred placement, where no falloff exists to clean up.
    /// </summary>
    void GenerateNextIfCenter()
    {
        StackMain.Instance.GenerateCube();
        Destroy(this);
    }

    /// <summary>
    /// Ends the round through StackMain and detaches the script, leaving the fallen block's
    /// GameObject in place.
    /// </summary>
    void GameOver()
    {
        StackMain.Instance.GameOver();
        Destroy(this);
    }
}
