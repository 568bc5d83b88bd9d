/*
 * Pooled explosion sprite. Init parents it under the bangs group for its type and records the
 * sprite's unscaled width, Refresh places, scales, jitters and shows it, and DeActivate hides it
 * for reuse; Update freezes the animation while the game is not playing.
 */
using UnityEngine;

public class BangController : MonoBehaviour
{
    public static int idMiniStart = 0;
    public static int idMidleStart = 1;
    public static int idBigStart = 6;

    private Transform cashTransform;
    private float size0;
    private Animator animator;

    public bool isRndRotation;
    private float speed;

    public void Init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.bangs.GetChild(type);
        animator = GetComponent<Animator>();
        size0 = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
    }

    public void Refresh(Vector3 pos, float sizeNew)
    {
        // The width is capped before the ±20% jitter, so a requested 300 becomes 200 and then
        // lands between 160 and 240.
        if (sizeNew > 200f)
        {
            sizeNew = 200f;
        }
        sizeNew *= Random.Range(0.8f, 1.2f);
        speed = Random.Range(0.8f, 1.2f);
        animator.speed = speed;
        float posZDiff = Random.Range(0f, 0.1f);
        cashTransform.position = new Vector3(pos.x, pos.y, pos.z - 1f - posZDiff);
        // Dividing by size0 turns a world width into a scale factor: with size0 = 2 and sizeNew =
        // 100 the scale is 50.
        cashTransform.localScale = new Vector3(sizeNew / size0, sizeNew / size0, 1f);
        if (isRndRotation)
        {
            cashTransform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0, 360));
        }
        gameObject.SetActive(true);
    }

    public void DeActivate()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (animator != null)
        {
            if (GameParametrs.ISPLAY)
            {
                // Restores the speed picked in Refresh, so each bang resumes at its own rate after
                // a pause.
                animator.speed = speed;
            }
            else
            {
                animator.speed = 0f;
            }
        }
    }
}
