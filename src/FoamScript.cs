/*
 * Foam blob that starts hidden and scaled to zero, and appears when an object named "Sponge"
 * touches it at zero scale. It then grows to a shared large scale, plays a pop and settles back to
 * its remembered scale. Two particle hits while visible hide it again and add to the shared shower
 * and cleanliness totals, which show as a percentage. While not growing, it shrinks toward zero
 * whenever the shower room's dispose flag is set.
 */
using UnityEngine;

public class FoamScript : MonoBehaviour
{
    Vector3 startPos;

    bool scaleUp;
    bool gotToFirstScale;
    static Vector3 largerScale;
    Vector3 normalScale;
    float decaySpeed;
    int ctrl =0;
    void OnEnable()
    {
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<BoxCollider>().isTrigger = true;
        startPos = transform.localPosition ;
        // normalScale is taken at the first enable only: later enables find the scale already set
        // to zero below.
        if (normalScale == Vector3.zero) normalScale = transform.localScale; 
        // Static, so all foam blobs share one target; each enable writes the same value again.
        largerScale = new Vector3(22, 22, 22);
        gotToFirstScale = false;
        scaleUp = false;
        transform.localScale = Vector3.zero;
        decaySpeed = Random.Range(40f, 100f);
        
    }

private void OnTriggerEnter(Collider col)
{
    if (col.name == "Sponge")
    {
        // Only a blob shrunk fully to zero can be revived; a visible or partly decayed one ignores
        // the sponge.
        if (transform.localScale.x == 0)
        {
            GetComponent<MeshRenderer>().enabled = true;
            GetComponent<BoxCollider>().isTrigger = false;
            gotToFirstScale = false;
            scaleUp = true;
            // Resetting the counter means each activation needs two fresh particle hits.
            ctrl = 0;
            ShowerRoomScript.bodyParticles.Emit(1);
            ShowerRoomScript.activatedSomeFoam = true;
        }
        
    }

}
 

private void OnParticleCollision(GameObject col)
{
    ctrl++;
    // Hits are counted while hidden too, so a revived blob must get its counter reset above.
    if (ctrl >= 2 && GetComponent<MeshRenderer>().enabled )
    {
        
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<BoxCollider>().isTrigger = true;
        ShowerRoomScript.moveBathFoamUp +=1;
        ShowerRoomScript.bodyParticles.Emit(1);
        ShowerRoomScript.didShower = true;
            LevelManagerScript.Instance.wcPercent.gameObject.SetActive(true);
            S_WCManager.currentWcLevel += 0.0065f;
            // Example: a level of 0.5 shows "50%"; levels above 1 clamp to "100%".
            LevelManagerScript.Instance.wcPercent.text = Mathf.CeilToInt(Mathf.Clamp01(S_WCManager.currentWcLevel) * 100).ToString() + "%";
    }
    
}
    // Update is called once per frame
    void Update()
    {
        if (scaleUp)
        {
            if (!gotToFirstScale)
            {

             
             
                transform.localScale = Vector3.MoveTowards(transform.localScale, largerScale, 250 * Time.deltaTime);
                // MoveTowards lands exactly on its target, so this equality ends the phase; only x
                // is checked.
                if (transform.localScale.x == largerScale.x)
                {
                    AudioManager.Instance.PlayFoamPop();
                    gotToFirstScale = true;
                }
            }
            else
            {
                transform.localScale = Vector3.MoveTowards(transform.localScale, normalScale, 150 * Time.deltaTime);
                if (transform.localScale.x == normalScale.x)
                {
                    gotToFirstScale = false;
                    scaleUp = false;
                }
            }
        }
        else
        {
        if (ShowerRoomScript.disposeFoam)
        {
            // Speed is picked per enable between 40 and 100 units per second, so blobs fade at
            // different rates.
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, decaySpeed * Time.deltaTime);

        }
         
    }

    }

    public void ResetFoam()
    {
        transform.localScale = normalScale;
        transform.localPosition = startPos ;
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<BoxCollider>().isTrigger = true;
        gotToFirstScale = false;
        scaleUp = false;
        transform.localScale = Vector3.zero;
    }
}
