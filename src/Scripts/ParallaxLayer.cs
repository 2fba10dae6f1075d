/*
 * Recycles a row of background sprites so it repeats endlessly. Each time the parallax camera
 * passes the current trigger sprite, the leftmost sprite is moved to just right of the rightmost
 * one, and all three indices advance with wrap-around.
 */
using UnityEngine;

public class ParallaxLayer : MonoBehaviour
{
    public Transform[] sprites;
    public int triggerIndex;
    public float interval;
    private int firstIndex;
    private int lastIndex;
    private float triggerPosition;
    private float spriteWidth;

    // Use this for initialization
    private void Start()
    {
        // Width comes from the first sprite's renderer, falling back to 1 unit. All sprites are
        // spaced by this width plus interval.
        if (sprites[0].GetComponent<SpriteRenderer>() != null)
            spriteWidth = sprites[0].GetComponent<SpriteRenderer>().bounds.size.x;
        else
            spriteWidth = 1;

        triggerPosition = sprites[triggerIndex].position.x;
        firstIndex = 0;
        lastIndex = sprites.Length - 1;
    }

    public void Update()
    {
        if (ParallaxCamera.Instance.transform.position.x >= triggerPosition)
        {
            // With 3 sprites, 10 units wide, interval 0 and the rightmost at x=20, sprite 0 moves
            // to x=30. Then first becomes 1, last becomes 0, and the trigger also moves up one.
            sprites[firstIndex].position = new Vector3(sprites[lastIndex].position.x + spriteWidth + interval, sprites[firstIndex].position.y, sprites[firstIndex].position.z);

            if (triggerIndex < sprites.Length - 1)
                triggerIndex += 1;
            else
                triggerIndex = 0;

            if (firstIndex < sprites.Length - 1)
                firstIndex += 1;
            else
                firstIndex = 0;

            if (lastIndex < sprites.Length - 1)
                lastIndex += 1;
            else
                lastIndex = 0;

            triggerPosition = sprites[triggerIndex].position.x;
        }
    }
}
