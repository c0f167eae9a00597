/*
 * Moves a pooled cloud sprite across the screen and switches it off once it has left the view on
 * the right. Enabling the object starts the move coroutine with a random speed. Disabling stops
 * the coroutine and puts the cloud back at its start position, ready for CloudSpawner to reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudItem : MonoBehaviour
{

    [Range(1, 20)]
    public float MinMoveSpeed = 2f;
    [Range(1, 20)]
    public float MaxMoveSpeed = 6f;
    private float moveSpeed;

    public Vector3 MoveVector3;

    private bool _isMoved;

    private SpriteRenderer _renderer;
    private Bounds _cameraBounds;
    private Vector3 _startPos;
    private Bounds _myBounds;

    public bool IsAnabled
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    // Use this for initialization; runs before OnEnable starts the first move.
    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        _myBounds = _renderer.bounds;
        // Camera bounds are taken once here, so later camera moves or resizes are not seen.
        _cameraBounds = CameraExtensions.OrthographicBounds(Camera.main);
        _startPos = transform.position;
        if (MoveVector3 == Vector3.zero)
        {
            Debug.LogWarning("Configure MoveVector3");
            return;
        }
    }
    void OnEnable()
    {
        
        if (!_isMoved)
        {
            StartCoroutine(MovedIsVisibleEnumerator());
        }
    }
    void OnDisable()
    {
        StopAllCoroutines();
        transform.position = _startPos;
        _isMoved = false;
    }

    private IEnumerator MovedIsVisibleEnumerator()
    {
        _isMoved = true;
        moveSpeed = Random.Range(MinMoveSpeed, MaxMoveSpeed);
        while(IsAnabled)
        {
            transform.Translate(MoveVector3 * moveSpeed * Time.deltaTime);
            // The cloud counts as gone once its left edge passes the camera's right edge, that is,
            // when its center is beyond the right edge plus half its width.
            if(transform.position.x > _cameraBounds.max.x + _myBounds.extents.x)
            {
                IsAnabled = false;
            }
            yield return null;
        }
    }

}
