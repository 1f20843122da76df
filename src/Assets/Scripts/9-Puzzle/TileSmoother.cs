/*
 * Eases a tile toward targetPosition, which TileMover sets, and colours it by whether that target
 * equals the position it had at Awake, exposing the result as inRightPlace.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TileSmoother : MonoBehaviour
{
    [SerializeField] Color defaultColor = Color.white;
    [SerializeField] Color correctColor = Color.green;

    TextMeshPro numberLabel;
    SpriteRenderer currentSprite;
    
    public int number;
    public Vector3 targetPosition;
    Vector3 correctPosition;
    
    public bool inRightPlace;
    bool isMoving;


    void Awake()
    {
        // The Awake position is taken as the solved spot, so the scene must start in solved order.
        targetPosition = transform.position;
        correctPosition = transform.position;
        
        currentSprite = GetComponent<SpriteRenderer>();

        numberLabel = FindObjectOfType<TextMeshPro>();
    }
    void Update()
    {
        // isMoving stops a second coroutine from starting. Lerp reads targetPosition every frame,
        // so a new target redirects the move already running.
        if (!isMoving && targetPosition != transform.position)
        {
            StartCoroutine(MoveToTargetPosition());
        }
        ColourChange();
    }



    IEnumerator MoveToTargetPosition()
    {
        isMoving = true;

        float elapsedTime = 0;
        Vector3 startPosition = transform.position;

        while (elapsedTime < 1)
        {
            transform.position = Vector3.Lerp(startPosition, targetPosition, elapsedTime);
            // A factor of 5 makes each move take about 0.2 seconds.
            elapsedTime += Time.deltaTime * 5;
            yield return new WaitForEndOfFrame();
        }

        transform.position = targetPosition;

        isMoving = false;
    }


    void ColourChange()
    {
        // This compares the target, not the current position, so the colour changes as soon as a
        // move is ordered.
        if (targetPosition == correctPosition)
        {
            currentSprite.color = correctColor;   
            inRightPlace = true;
        }
        else
        {
            currentSprite.color = defaultColor;
            inRightPlace = false;
        }
    }
}
