using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class FontRect : MonoBehaviour
{

//////////////////////////
// Constants
//////////////////////////

////////////////
// Sprites
////////////////

////////////////
// Variables
////////////////
    public enum GroundColor
    {
        Default,                // 0
        NUM_COLORS              // 1
    }
 
////////////////
// Attributes
////////////////
    float uvXSize;                      // UV size (based on texture size and unit size)
    float uvYSize;                      // uv size

    float uvXCorrection;
    float uvYCorrection;

    float uvX;                          // which UV
    float uvY;                      // which UV

    float textureWidth = 512;            // total texture width in pixels
    float textureHeight = 896;           // total texture height in pixels
    float uvPixelSize = 64;              // number of uv pixel per unit    
    float width = 64;                    // width of rectangle
    float height = 64;                   // height of rectangle

    public Color color = Color.white;
    public float ScaleRatio = 1;

    Mesh mesh;                          // mesh primitive (flattened box)
    Mesh secondMesh;                    // second mesh for double buffering
    MeshFilter meshFilter;
    bool ping;                          // ping/pong double buffering
    
    
    
    /*************************/
    /* MonoBehaviour Methods */
    /*************************/

    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Awake this instance.
    /// </summary>
    ///////////////////////////////////////////////////////////
    void Awake()
    {        
        // Each UV cell covers uvPixelSize texture pixels; with 64 over a 512 by 896 texture that
        // is 0.125 wide and about 0.0714 tall.
        uvXSize = uvPixelSize / textureWidth;
        uvYSize = uvPixelSize / textureHeight;
        uvXCorrection = 0;
        uvYCorrection = 0;
    }

    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    ///////////////////////////////////////////////////////////
    void OnDestroy()
    {
        // Both buffers are meshes created or taken over by this component, so they are destroyed
        // together with it.
        Destroy(mesh);
        mesh = null;
        Destroy(secondMesh);
        secondMesh = null;
    }

    ///////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Construct mesh.
    /// </summary>
    ///////////////////////////////////////////////////////////////////////////
    public void initialize()
    {
        // setUV must run before this, because ConstructMesh reads uvX and uvY when it builds the
        // UVs.
        ConstructMesh();
    }

    //*************************
    // Runtime Methods
    //*************************

    ///////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Sets mesh UVs for new UV position on texture atlas.
    /// </summary>
    /// <param name="xPos">Uv x.</param>
    /// <param name="yPos">Uv y.</param>
    ///////////////////////////////////////////////////////////////////////
    public void setUV(int xPos, int yPos) {
        // Only the stored UV origin changes here; the mesh keeps its old UVs until initialize
        // rebuilds it.
        uvX = xPos * uvXSize;
        // V is negated so that increasing yPos moves down the atlas from the top row; the quad's
        // UVs then reach one cell further down from this value.
        uvY = (yPos) * -uvYSize;
    }

    ///////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Construct/update mesh primitive.
    /// </summary>
    // Set the UVs where we want them to be.
    ///////////////////////////////////////////////////////////////////////
    void ConstructMesh()
    {

        // *** MESH *** //

        if (mesh == null)
            mesh = GetComponent<MeshFilter>().sharedMesh;
        
        if (mesh == null)
            mesh = new Mesh();

        if (secondMesh == null)
            secondMesh = new Mesh();

        // Half extents in world units: with width 64, localScale.x 1 and ScaleRatio 1, the quad
        // reaches 32 units to each side of the centre.
        Vector3 widthVector = width 
            * transform.localScale.x
                * ScaleRatio
                    * 0.5f
                        * Vector3.right;

        Vector3 heightVector = height
            * transform.localScale.y
                * ScaleRatio
                    * 0.5f
                        * Vector3.up;
            



        // Corners are built in world space around the object's position and brought back into
        // local space, so the transform's own scale is divided out again.
        Vector3[] vertices = new Vector3[]{transform.InverseTransformPoint(transform.position-widthVector-heightVector),
                                            transform.InverseTransformPoint(transform.position+widthVector-heightVector),
                                            transform.InverseTransformPoint(transform.position+widthVector+heightVector),
                                            transform.InverseTransformPoint(transform.position-widthVector+heightVector)};

        // Both triangles run 0,3,1 and 1,3,2, so they share the diagonal from vertex 1 to vertex
        // 3; reordering them flips which side faces the camera.
        int[] triangles = new int[]{0, 3, 1, //first triangle on the right
                                    1, 3, 2}; //second triangle on the left

        // The corners follow the vertex order bottom-left, bottom-right, top-right, top-left; the
        // correction terms inset the cell on each side and are zero as set in Awake.
        Vector2[] uvs = new Vector2[] {new Vector2(uvX + uvXCorrection, uvY - uvYSize + uvYCorrection),                                    
                                        new Vector2(uvX + uvXSize - uvXCorrection, uvY - uvYSize + uvYCorrection),
                                        new Vector2(uvX + uvXSize - uvXCorrection, uvY - uvYCorrection),
                                        new Vector2(uvX + uvXCorrection, uvY - uvYCorrection)};



        Color[] colors = new Color[] {Color.white, Color.white, Color.white, Color.white};

        Vector3[] normals = new Vector3[] {-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward};


        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.normals = normals;


        // The second mesh gets identical data so that SetColor can swap between the two without
        // rebuilding geometry.
        secondMesh.vertices = vertices;
        secondMesh.triangles = triangles;
        secondMesh.uv = uvs;
        secondMesh.colors = colors;
        secondMesh.normals = normals;


        meshFilter = GetComponent<MeshFilter>();
        meshFilter.sharedMesh = mesh;
    }

    /// <summary>
    /// Colours are written to the mesh that is not shown and that mesh is then assigned,
    /// alternating on every call; SetColor needs initialize to have run, or the meshes and filter
    /// are null.
    /// </summary>
    public void SetColor(Color vertexColor) {
        // The colours are copied from the mesh currently shown, so whichever buffer gets written
        // ends up with four entries.
        Color[] colors = ping ? secondMesh.colors : mesh.colors;
        for(int i=0; i<colors.Length; i++) {
				colors[i] = vertexColor;
        }

        // assign mesh and change ping/pong
        if(ping) {
            mesh.colors = colors;
            meshFilter.sharedMesh = mesh;
            ping = false;
        }
        else {
            secondMesh.colors = colors;
            meshFilter.sharedMesh = secondMesh;
            ping = true;
        }
    }
}
