using UnityEngine;

/// <summary>
/// Plays a flipbook from a texture sheet of tileCountX by tileCountY tiles. Awake scales the
/// material's texture to one tile, and Update steps from startTile to endTile at fps frames per
/// second, then loops.
/// </summary>
public class TextureAnimation : MonoBehaviour
{	
    public int tileCountX = 4;
    public int tileCountY = 4;
    public int startTile = 0;
    public int endTile = 15;
    public float fps = 25;

    [HideInInspector]
    public int currentTile;

    float tileTime = 0;
    float frame_length;
    
    void Awake()
    {
        GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(1.0f/tileCountX, 1.0f/tileCountY);
        
        frame_length = 1f / fps;

        currentTile = startTile;
    }

	void OnEnable()
	{
	}

    void Update()
    {
        tileTime += Time.deltaTime;      

		// Advances at most one tile per frame.
		if(tileTime > frame_length)
        {
			currentTile++;
			if(currentTile > endTile)
					currentTile = startTile;

			// Subtracting frame_length keeps the leftover time. For the offset, 4 x 4 tile 6 is
			// column 6 % 4 = 2 and row 6 / 4 = 1, giving (0.5, 0.5), with rows counted from the
			// top.
			tileTime -= frame_length;

			// Build offset
			// v coordinate is the bottom of the image in opengl so we need to invert.
			GetComponent<MeshRenderer>().material.mainTextureOffset = new Vector2(1.0f/tileCountX*(currentTile%tileCountX), 1.0f - 1.0f/tileCountY - 1.0f/tileCountY*(currentTile/tileCountX));
         }
    }
}
