/*
 * Keeps a fixed pool of dirt piece objects, created inactive under one parent at start, and hands
 * them out on request. SpawnDirtPiece takes the next inactive matching piece in round-robin order,
 * places it, grows it from a small scale and sets its breakup delay; SpawnAtPoint and the delayed
 * surface coroutine both lead into it. Each frame, Update checks active, non-kinematic pieces and
 * starts deactivation once they have rested past their countdown or fallen below y -10, which
 * returns them to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DirtPieceHandler : Singleton<DirtPieceHandler>
{
    /// <summary>
    /// Round-robin cursor into dirtPieces, advanced by GetUnusedDirtpiece so each search starts
    /// where the last one stopped.
    /// </summary>
    private int dirtPieceIdx;

    /// <summary>
    /// Pieces created per prefab; with the two fallback prefabs and 50 each, the pool holds 100.
    /// </summary>
    public int dirtCount = 50;

    public List<GameObject> dirtPiecePrefabs = new List<GameObject>();

    public Vector2 dirtPieceScaleRange = new Vector2(0.4f, 1.4f);

    private List<DirtPiece> dirtPieces = new List<DirtPiece>();

    protected DirtPieceHandler()
    {
    }

    public GameObject DirtPieceParent { get; set; }

    protected override void Start()
    {
        this.Initialize();
    }

    private void Initialize()
    {
        this.dontDestroyOnLoad = false;

        this.InitializePieceBuffers();

        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("GrabCollisionGround"), LayerMask.NameToLayer("CollisionDirt"));
    }

    private void OnLevelWasLoaded(int level)
    {
    }

    private void Update()
    {
        foreach (DirtPiece piece in this.dirtPieces)
        {
            if (!piece.gameObject.activeSelf)
            {
                continue;
            }

            if (!piece.rigidbody.isKinematic)
            {
                // Resting past the countdown needs both conditions; falling below -10 is enough
                // alone. Example: a resting LARGE piece with countdown 0.8 that touched ground at
                // t=3.0 starts shrinking on the first frame after t=3.8.
                if ((Time.time - piece.GroundContactTime > piece.BreakupCountdown && piece.IsRestingOnGround || piece.transform.position.y < -10))
                {
                    piece.DeactivateDebris(0.5f);
                }
            }
        }
    }

    private void InitializePieceBuffers()
    {
        this.dirtPieces.Clear();

        this.DirtPieceParent = new GameObject("_DirtPieces");

        if (this.dirtPiecePrefabs.Count == 0)
        {
            // Falls back to two resource prefabs when the list is empty.
            this.dirtPiecePrefabs.Add((GameObject)Resources.Load("Prefabs/Dirt1"));
            this.dirtPiecePrefabs.Add((GameObject)Resources.Load("Prefabs/DirtPiece0"));
        }

        Texture texture = null;

        if (Singleton<GameHandler>.Instance.CurrentDigArea)
        {
            texture = Singleton<GameHandler>.Instance.CurrentDigArea.GetTexture(1);
        }
        else
        {
            DigArea dig = FindObjectOfType<DigArea>();

            if (dig)
            {
                texture = dig.GetTexture(1);
            }
        }


        foreach (GameObject prefab in this.dirtPiecePrefabs)
        {
            for (int i = 0; i < this.dirtCount; i++)
            {
                GameObject pieceObject = (GameObject)Instantiate(prefab);
                pieceObject.gameObject.transform.parent = this.DirtPieceParent.transform;
                pieceObject.SetActive(false);

                if (texture) // Pieces use the texture of the current dig area
                {
                    pieceObject.renderer.material.SetTexture("_MainTex", texture);
                }

                var piece = pieceObject.GetComponent<DirtPiece>();
                // Each piece keeps its own random size factor for the life of the pool, e.g. 0.4
                // to 1.4 times the prefab scale with the default range.
                piece.OriginalSize = pieceObject.transform.localScale * Random.Range(this.dirtPieceScaleRange.x, this.dirtPieceScaleRange.y);

                this.dirtPieces.Add(piece);
            }
        }
    }

    private DirtPiece GetUnusedDirtpiece(List<DirtPiece> pieces, int startLookIndex, out int updatedLookIndex, DirtPiece.Type type)
    {
        updatedLookIndex = startLookIndex;

        // Visits each slot at most once, wrapping with the modulo, and leaves updatedLookIndex
        // just past the returned piece; on an empty list the loop never runs, so no modulo by zero
        // happens and null is returned.
        for (int i = 0; i < pieces.Count; i++)
        {
            DirtPiece piece = pieces[updatedLookIndex];
            updatedLookIndex = (updatedLookIndex + 1) % pieces.Count;

            if (piece && !piece.gameObject.activeSelf)
            {
                // SMALL and SURFACE pieces are interchangeable; LARGE requests match LARGE pieces
                // only.
                if (piece.type == type || (type == DirtPiece.Type.SMALL && piece.type == DirtPiece.Type.SURFACE || type == DirtPiece.Type.SURFACE && piece.type == DirtPiece.Type.SMALL))
                {
                    return piece;
                }
            }
        }

        return null;
    }

    public void SpawnAtPoint(Vector3 worldPos)
    {
        // Integer Random.Range excludes the upper bound, so 0 and 1 out of 0..9 give SMALL 20% of
        // the time and LARGE 80%.
        if (Random.Range(0, 10) < 2)
        {
            this.SpawnDirtPiece(worldPos + new Vector3(0, 0.2f, 0), DirtPiece.Type.SMALL);
        }
        else
        {
            this.SpawnDirtPiece(worldPos + new Vector3(0, 0.2f, 0), DirtPiece.Type.LARGE);
        }
    }

    public IEnumerator SpawnDirtPieceOnSurface(Vector3 atPosition)
    {
        // After a random delay of up to two seconds, a ray cast from 10 units above the position,
        // 100 units downward on the DigArea layer, finds the surface point.
        yield return new WaitForSeconds(Random.Range(0f, 2f));

        var layerMask = 1 << LayerMask.NameToLayer("DigArea");

        RaycastHit hit;

        if (Physics.Raycast(atPosition + Vector3.up * 10, Vector3.down, out hit, 100, layerMask))
        {
            if (hit.transform.tag == "DigArea")
            {
                SpawnDirtPiece(hit.point, type: DirtPiece.Type.SURFACE);
            }
        }

        yield return null;
    }

    public void SpawnDirtPiece(Vector3 atPosition, DirtPiece.Type type)
    {
        if (!Singleton<GameHandler>.Instance.useDirt)
        {
            return;
        }

        DirtPiece piece = null;

        piece = this.GetUnusedDirtpiece(this.dirtPieces, this.dirtPieceIdx, out this.dirtPieceIdx, type);

        // When every matching piece is active, the request is dropped without spawning.
        if (piece == null)
        {
            return;
        }

        piece.gameObject.SetActive(true);
        piece.SetColliderActive(true);
        piece.collider.isTrigger = false;
        // The type is overwritten, so a pooled SMALL piece can come back as SURFACE and the other
        // way round.
        piece.type = type;
        piece.rigidbody.isKinematic = false;

        var scaleTime = 0.1f;

        piece.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

        var newScale = piece.OriginalSize;

        float breakUpModifier = 0f;

        // Surface pieces end at 60% of OriginalSize and are raised by that height above the hit
        // point; their countdown is 0.25 to 0.5 s, against 0.5 to 1.0 s for other types.
        if (type == DirtPiece.Type.SURFACE)
        {
            breakUpModifier = Random.Range(0.5f, 1.0f);
            scaleTime = 0.1f;
            newScale *= 0.6f;

            piece.rigidbody.transform.position = atPosition + new Vector3(0, newScale.y, 0);
        }
        else
        {
            breakUpModifier = Random.Range(1f, 2.0f);

            piece.rigidbody.transform.position = atPosition;
        }

        piece.BreakupCountdown = 0.5f * breakUpModifier;

        iTween.ScaleTo(piece.gameObject, iTween.Hash("scale", newScale, "time", scaleTime));
    }
}
