/*
 * Builds a rectangular ground quad whose size comes from the transform's scale, optionally lines
 * its top edge with grass, and, when both corner objects are set, builds strip meshes for the
 * left, right and bottom borders. Start caches the transform and then calls ConstructMesh, which
 * saves the scale into localScaleX and localScaleY and resets the transform scale to one.
 * SpawnGrass and the scrolling code in Update read those saved fields, not the transform. When
 * scrollSpeed is non-zero, Update scrolls the material's texture and slides the collected child
 * objects, wrapping each one back by a full ground width. SpawnBrush is public and reads
 * transform.localScale directly, so after Start it works with a scale of one.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]

public class GroundRect : MonoBehaviour
{

//////////////////////////
// Constants
//////////////////////////
    const int GRASS_WIDTH = 146;
    const int SPAWN_WIDTH = 125;
    /// <summary>
    /// Lower and upper bounds for the random width of one brush group drawn in SpawnBrush.
    /// </summary>
    const float MIN_BRUSH_WIDTH = 150;
    const float MAX_BRUSH_WIDTH = 250;
    /// <summary>
    /// Besides bounding the random gap between brush groups, this value (100, the same as the base
    /// mesh width) times a saved scale gives the full scaled ground width in SpawnGrass, SpawnBrush
    /// and the Update wrap, and it also sets the collider depth.
    /// </summary>
    const float MIN_BRUSH_DISTANCE = 100;
    const float MAX_BRUSH_DISTANCE = 500;
    /// <summary>
    /// Half of the base mesh size, so scale times 50 is the distance from the centre to an edge;
    /// for example, with localScaleX 4 the left edge is at position.x minus 200.
    /// </summary>
    const float EDGE_MARGIN_BRUSH = 50;
    
    /// <summary>
    /// Spacing between neighbouring bush positions in SpawnBrushGroup, before the random shift to
    /// the left.
    /// </summary>
    const int BUSH_WIDTH = 94;
    /// <summary>
    /// Upper bound for the random uniform scale factor given to each bush, which is at least one.
    /// </summary>
    const float MAX_BUSH_GROWTH = 2; //max scale for bush spawning

////////////////
// Sprites
////////////////

////////////////
// Variables
////////////////
    public enum GroundColor
    {
        /// <summary>
        /// The value only picks the editor gizmo colour in OnDrawGizmos; NUM_COLORS has no case
        /// there, so it leaves the gizmo colour unchanged.
        /// </summary>
        Green,                      // 0
        Red,                        // 1
        Blue,                       // 2
        Yellow,                     // 3
        Magenta,                    // 4
        NUM_COLORS                  // 5
    }
 
////////////////
// Attributes
////////////////
    public bool spawnGrass = true;
    public GroundColor color;    
    /// <summary>
    /// Read only by Departed.
    /// </summary>
    public bool shouldCrumble = false;
	/// <summary>
	/// Instantiated and cast to GameObject in SpawnGrass, so a prefab that is not a GameObject
	/// gives a null instance.
	/// </summary>
	public Object Grass;
    public Object BigBrush;
    public Object SmallBrush;
    /// <summary>
    /// Both corners must be set for ConstructMesh to build the border strips, and then left, bottom
    /// and right must each carry a MeshFilter.
    /// </summary>
    public GameObject leftCorner;
    public GameObject rightCorner;

    /// <summary>
    /// Base size, multiplied by the transform's scale in ConstructMesh and OnDrawGizmos to get the
    /// real extent.
    /// </summary>
    float width = 100;                    // width of rectangle
    float height = 100;                   // height of rectangle
    Mesh mesh;                          // mesh primitive (flattened box)
    Mesh leftMesh;
    Mesh botMesh;
    Mesh rightMesh;
    public GameObject left;
    public GameObject bottom;
    public GameObject right;

    /// <summary>
    /// Texture offset change per second; props move 200 times this many world units per second in
    /// the opposite direction.
    /// </summary>
    public float scrollSpeed;
    Material groundMaterial;
    /// <summary>
    /// Assigned only in Start when scrollSpeed is non-zero, the same condition Update checks before
    /// using it.
    /// </summary>
    List<Transform> propsList;
    public GameObject propsContainer;    

    /// <summary>
    /// Overwritten by ConstructMesh with the transform's scale from before the reset, and used from
    /// then on in place of the transform's scale.
    /// </summary>
    public float localScaleX = 1;
    public float localScaleY = 1;

    private Transform mTransform;
    
    /*************************/
    /* MonoBehaviour Methods */
    /*************************/

    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Start this instance.
    /// </summary>
    ///////////////////////////////////////////////////////////
    void Start()
    {
        // Must come before ConstructMesh, which dereferences mTransform.
        mTransform = transform;
        
        // Grass must be spawned after this call, because SpawnGrass places it using localScaleX
        // and localScaleY, which ConstructMesh sets.
        ConstructMesh();
        if (spawnGrass) SpawnGrass();
        // Moves the ground five units along its own z axis after the grass has been parented, so
        // the grass moves with it.
        transform.Translate(0, 0, 5);
        
        if (scrollSpeed != 0) {
            groundMaterial = GetComponent<Renderer>().sharedMaterial;
            // GetComponentsInChildren returns this object's own transform as well as every
            // descendant, which is why the loop below skips the object itself.
            Transform[] transforms = GetComponentsInChildren<Transform>();
            propsList = new List<Transform>();
            for (int i = 0; i < transforms.Length; i++) {
                if (transforms[i] != transform) {
                    propsList.Add(transforms[i]);
                }
            }
            // Only direct children of the container are added; the parent test drops the
            // container's own transform and any deeper descendants.
            if (propsContainer) {
                transforms = propsContainer.GetComponentsInChildren<Transform>();
                for (int i = 0; i < transforms.Length; i++) {
                    if (transforms[i].parent == propsContainer.transform) {
                        propsList.Add(transforms[i].transform);
                    }
                }
            }
        }
    }

    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    ///////////////////////////////////////////////////////////
    void OnDestroy()
    {
        // Destroys the quad and any border meshes; the border meshes exist only when ConstructMesh
        // took the corner branch.
        Destroy(mesh);
        Destroy(leftMesh);
        Destroy(rightMesh);
        Destroy(botMesh);
        mesh = leftMesh = rightMesh = botMesh = null;
    }

    ///////////////////////////////////////////////////////////
    /// <summary>
    /// Update this instance.
    /// </summary>
    ///////////////////////////////////////////////////////////
    void Update() {

        // scrollSpeed must not change from zero to non-zero after Start, because groundMaterial
        // and propsList are assigned only when it was non-zero there.
        if (scrollSpeed != 0) {
            Vector2 textureOffset = groundMaterial.mainTextureOffset;
            textureOffset.x += scrollSpeed * Time.deltaTime;
            // Wraps the offset back into the unit range with one correction per frame; for
            // example, 0.98 plus 0.05 gives 1.03, which becomes 0.03. The material is shared, so
            // every renderer that uses it scrolls.
            if (textureOffset.x > 1) textureOffset.x -= 1;
            else if (textureOffset.x < 0) textureOffset.x += 1;
            groundMaterial.mainTextureOffset = textureOffset;

            for (int i = 0; i < propsList.Count; i++) {
                // With scrollSpeed 0.1 at 60 frames per second, each prop moves about 0.33 units
                // per frame, against the texture direction.
                propsList[i].Translate(-Vector3.right * scrollSpeed * Time.deltaTime * 200);
                // A prop that passes the left edge (the centre minus localScaleX times 50) jumps
                // forward by a full width of localScaleX times 100; with localScaleX 4, the edge
                // is at minus 200 and the jump is 400.
                if (propsList[i].position.x < mTransform.position.x - localScaleX * EDGE_MARGIN_BRUSH) {
                    propsList[i].Translate(Vector3.right * localScaleX * MIN_BRUSH_DISTANCE);
                } else if (propsList[i].position.x > mTransform.position.x + localScaleX * EDGE_MARGIN_BRUSH) {
                    propsList[i].Translate(-Vector3.right * localScaleX * MIN_BRUSH_DISTANCE);
                }
            }
        }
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

        mesh = GetComponent<MeshFilter>().sharedMesh;
        
        // Reuses the mesh already on the MeshFilter when there is one, so its vertex data is
        // replaced rather than a second mesh being created.
        if (mesh == null)
            mesh = new Mesh();

        // The half extents must be read before the scale reset below; for example, a local scale x
        // of 4 gives widthVector.x = 100 * 4 * 0.5 = 200.
        Vector3 widthVector = width 
            * mTransform.localScale.x
                * 0.5f
                    * Vector3.right;

        Vector3 heightVector = height
            * mTransform.localScale.y
                * 0.5f
                    * Vector3.up;

        // Saves the scale, then sets the transform to unit scale so that the size lives in the
        // vertices and children are not stretched.
        localScaleX = mTransform.localScale.x;
        localScaleY = mTransform.localScale.y;
        mTransform.localScale = Vector3.one;
        
        // The collider is multiplied by the saved scale to make up for the reset, and its depth is
        // fixed at 100.
        BoxCollider boxCollider = GetComponent<BoxCollider>();
        if (boxCollider) {
            Vector3 boxSize = boxCollider.size;
            boxSize.x *= localScaleX;
            boxSize.y *= localScaleY;
            boxSize.z = MIN_BRUSH_DISTANCE;
            boxCollider.size = boxSize;
        }

        // Corners in the order bottom-left, bottom-right, top-right, top-left; with unit scale,
        // InverseTransformPoint turns the world corners into offsets from the object's position.
        Vector3[] vertices = new Vector3[]{transform.InverseTransformPoint(mTransform.position-widthVector-heightVector),
                                            transform.InverseTransformPoint(mTransform.position+widthVector-heightVector),
                                            transform.InverseTransformPoint(mTransform.position+widthVector+heightVector),
                                            transform.InverseTransformPoint(mTransform.position-widthVector+heightVector)};



        // The two triangles share the diagonal between vertex 1 and vertex 3.
        int[] triangles = new int[] {0, 3, 1, //first triangle on the right
                                    1, 3, 2}; //second triangle on the left
        
        // The UVs come from world positions times 0.005 (200 world units per texture repeat), so
        // neighbouring grounds tile the texture without a seam; for example, a ground centred at x
        // 0 and 400 wide runs from u minus 1 to u 1.
        Vector2[] uvs = new Vector2[] {new Vector2(mTransform.position.x - widthVector.x, transform.position.y - heightVector.y)*0.005f,                                    
                                        new Vector2(mTransform.position.x + widthVector.x, transform.position.y - heightVector.y)*0.005f,
                                        new Vector2(mTransform.position.x + widthVector.x, transform.position.y + heightVector.y)*0.005f,
                                        new Vector2(mTransform.position.x - widthVector.x, transform.position.y + heightVector.y)*0.005f}; 
        

        
        // The vertex colours are white and the normals all face negative z, toward the camera.
        Color[] colors = new Color[] {Color.white, Color.white, Color.white, Color.white};
        
        Vector3[] normals = new Vector3[] {-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward};

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.colors = colors;
        mesh.normals = normals;          

        GetComponent<MeshFilter>().sharedMesh = mesh;

        // The border strips are built only when both corners are set, and a new mesh is created
        // for each strip on every call.
        if (leftCorner && rightCorner) {
            leftMesh = new Mesh();
            rightMesh = new Mesh();
            botMesh = new Mesh();

            // Strip height is the full height minus 21; for example, a saved scale y of 2 gives
            // heightVector.y 100, so the strip height is 200 minus 21 = 179.
            float sideHeight = (heightVector.y * 2) - (7 * 3);
            float yOffset = 43;
            // Number of 43-unit segments, rounded down plus one; 179 / 43 = 4.16, which gives 5
            // segments.
            int count = (int) (sideHeight / yOffset) + 1;

            // Two vertices per row and one more row than there are segments, so 5 segments need 12
            // vertices.
            Vector3[] leftVertices = new Vector3[(count + 1) * 2];
            Vector2[] leftUVs = new Vector2[(count + 1) * 2];
            int cols = 0;
            for (int i = 0; i < leftVertices.Length; i+=2) {
                float h;
                // The rows sit at 0, 43, 86, 129 and 172, and the last row (215) is clamped to
                // 179, so the top segment is shorter.
                if (yOffset * (i * 0.5f) > sideHeight) {
                    h = sideHeight;
                } else {
                    h = yOffset * (i * 0.5f);
                }
                // The left strip reaches from 22.5 units outside the left edge to 9 units inside
                // it, beginning 21 units above the bottom.
                leftVertices[i] = mTransform.InverseTransformPoint(mTransform.position-heightVector+Vector3.up*(7*3+h)-widthVector-Vector3.right*22.5f);
                leftVertices[i+1] = mTransform.InverseTransformPoint(mTransform.position-heightVector+Vector3.up*(7*3+h)-widthVector+Vector3.right*9);
                leftUVs[i].x = 0;
                leftUVs[i+1].x = 0.045925926f;
                // Rows alternate between two v values so that the texture band changes from one
                // row to the next.
                if (cols++ % 2 == 0) {
                    leftUVs[i].y = -0.2254902f;
                    leftUVs[i+1].y = -0.2254902f;
                } else {
                    leftUVs[i].y = -0.39019608f;
                    leftUVs[i+1].y = -0.39019608f;
                }
            }

            // Segment i uses rows i and i+1 as two triangles, (2i, 2i+2, 2i+1) and (2i+1, 2i+2,
            // 2i+3); segment 0 is 0, 2, 1 and 1, 2, 3.
            int[] leftTriangles = new int[count * 6];
            for (int i = 0; i < count; i++) {
                leftTriangles[i * 6] = i * 2;
                leftTriangles[i * 6 + 1] = i * 2 + 2;
                leftTriangles[i * 6 + 2] = i * 2 + 1;

                leftTriangles[i * 6 + 3] = i * 2 + 1;
                leftTriangles[i * 6 + 4] = i * 2 + 2;
                leftTriangles[i * 6 + 5] = i * 2 + 3;
            }

            Color[] leftColors = new Color[leftVertices.Length];
            for (int i = 0; i < leftColors.Length; i++) {
                leftColors[i] = Color.white;
            }

            Vector3[] leftNormals = new Vector3[leftVertices.Length];
            for (int i = 0; i < leftNormals.Length; i++) {
                leftNormals[i] = -Vector3.forward;
            }

            leftMesh.vertices = leftVertices;
            leftMesh.triangles = leftTriangles;
            leftMesh.uv = leftUVs;
            leftMesh.colors = leftColors;
            leftMesh.normals = leftNormals;
            left.GetComponent<MeshFilter>().sharedMesh = leftMesh;

            // The right strip mirrors the left one, with even vertices on the outside and odd
            // vertices on the inside, and it reuses the left arrays, which fit because both strips
            // have the same vertex count.
            Vector3[] rightVertices = new Vector3[(count + 1) * 2];
            for (int i = 0; i < rightVertices.Length; i+=2) {
                float h;
                if (yOffset * (i * 0.5f) > sideHeight) {
                    h = sideHeight;
                } else {
                    h = yOffset * (i * 0.5f);
                }
                rightVertices[i] = mTransform.InverseTransformPoint(mTransform.position-heightVector+Vector3.up*(7*3+h)+widthVector+Vector3.right*22.5f);
                rightVertices[i+1] = mTransform.InverseTransformPoint(mTransform.position-heightVector+Vector3.up*(7*3+h)+widthVector-Vector3.right*8.5f);
            }

            rightMesh.vertices = rightVertices;
            rightMesh.triangles = leftTriangles;
            rightMesh.uv = leftUVs;
            rightMesh.colors = leftColors;
            rightMesh.normals = leftNormals;
            right.GetComponent<MeshFilter>().sharedMesh = rightMesh;

            // Bottom strip length is the full width minus 72; a widthVector.x of 200 gives 328, so
            // 328 / 43 = 7.6 gives 8 segments.
            float botWidth = widthVector.x * 2 - 72;
            count = (int) (botWidth / yOffset) + 1;

            Vector3[] botVertices = new Vector3[(count + 1) * 2];
            Vector2[] botUVs = new Vector2[(count + 1) * 2];
            cols = 0;
            for (int i = 0; i < botVertices.Length; i+=2) {
                float w;
                if (yOffset * (i * 0.5f) > botWidth) {
                    w = botWidth;
                } else {
                    w = yOffset * (i * 0.5f);
                }
                // The strip starts 36 units in from the left edge; its upper row is 8 units above
                // the bottom and its lower row 22.5 units below it.
                botVertices[i] = mTransform.InverseTransformPoint(mTransform.position-heightVector+Vector3.up*8-widthVector+Vector3.right*(36+w));
                botVertices[i+1] = mTransform.InverseTransformPoint(mTransform.position-heightVector-Vector3.up*22.5f-widthVector+Vector3.right*(36+w));
                // Here v is fixed per row and u alternates per column, which is the transpose of
                // the side strips.
                botUVs[i].y = -0.22254902f;
                botUVs[i+1].y = -0.27941176f;
                if (cols++ % 2 == 0) {
                    botUVs[i].x = 0.05037037f;
                    botUVs[i+1].x = 0.05037037f;
                } else {
                    botUVs[i].x = 0.17481482f;
                    botUVs[i+1].x = 0.17481482f;
                }
            }

            int[] botTriangles = new int[count * 6];
            for (int i = 0; i < count; i++) {
                botTriangles[i * 6] = i * 2;
                botTriangles[i * 6 + 1] = i * 2 + 2;
                botTriangles[i * 6 + 2] = i * 2 + 1;

                botTriangles[i * 6 + 3] = i * 2 + 1;
                botTriangles[i * 6 + 4] = i * 2 + 2;
                botTriangles[i * 6 + 5] = i * 2 + 3;
            }

            Color[] botColors = new Color[botVertices.Length];
            for (int i = 0; i < botColors.Length; i++) {
                botColors[i] = Color.white;
            }

            Vector3[] botNormals = new Vector3[botVertices.Length];
            for (int i = 0; i < botNormals.Length; i++) {
                botNormals[i] = -Vector3.forward;
            }

            botMesh.vertices = botVertices;
            botMesh.triangles = botTriangles;
            botMesh.uv = botUVs;
            botMesh.colors = botColors;
            botMesh.normals = botNormals;
            bottom.GetComponent<MeshFilter>().sharedMesh = botMesh;

            // The corners sit at plus or minus (localScaleX times 50 minus 15) and one unit toward
            // negative z; with localScaleX 4 and localScaleY 2, they are at x plus or minus 185
            // and y minus 100.
            leftCorner.transform.localPosition = -Vector3.right * (localScaleX * EDGE_MARGIN_BRUSH - 15) - Vector3.up * localScaleY * EDGE_MARGIN_BRUSH - Vector3.forward;
            rightCorner.transform.localPosition = Vector3.right * (localScaleX * EDGE_MARGIN_BRUSH - 15) - Vector3.up * localScaleY * EDGE_MARGIN_BRUSH - Vector3.forward;

            // The transform scale is one by now, so this shifts the left object 15 units inward
            // and the right object 15 units inward; because it adds to the current position, each
            // extra call shifts them again.
            left.transform.localPosition += Vector3.right / mTransform.localScale.x * 15;
            right.transform.localPosition -= Vector3.right / mTransform.localScale.x * 15;

        }
    }

    ///////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Spawns the grass.
    /// </summary>
    ///////////////////////////////////////////////////////////////////////  
    void SpawnGrass() {

        // currX is the distance from the left edge and prevX is the position of the previous
        // grass; grass goes 15 units below the top edge.
        float currX = 58.4f;
        float prevX = 0;
        
        while (true) {
            
            float grassX = transform.position.x-localScaleX * EDGE_MARGIN_BRUSH + currX;
            float grassY = transform.position.y+localScaleY * EDGE_MARGIN_BRUSH - 15;

            // Random offset to the left, unless it gets too close to the previous grass
            float stepOffset = UnityEngine.Random.Range(-50f, -15f);
            // The random step to the left is dropped when it would bring this grass within a
            // quarter of GRASS_WIDTH (36.5) of the previous one.
            if (currX + stepOffset < prevX + GRASS_WIDTH / 4f)
                stepOffset = 0;
            // Never placed closer than 51.1 units to the left edge.
            if (grassX + stepOffset < transform.position.x - localScaleX * EDGE_MARGIN_BRUSH + 51.1f)
                grassX = transform.position.x - localScaleX * EDGE_MARGIN_BRUSH + 51.1f;
            else
                grassX += stepOffset;

            Vector3 spawnPos = new Vector3(grassX, grassY, transform.position.z + 1.0f);
            
            // Spawn
            GameObject grassInstance = Instantiate(Grass, spawnPos, Quaternion.identity) as GameObject;
            // With the parent at unit scale, the local z of minus 2 puts the grass two units in
            // front of the ground.
            grassInstance.transform.parent = transform;
            Vector3 localPos = grassInstance.transform.localPosition;
            localPos.z = -2;
            grassInstance.transform.localPosition = localPos;

            // currX is recomputed from the position actually used, so the step offset and the
            // clamp carry into the next step.
            currX = (grassX-(transform.position.x-localScaleX * EDGE_MARGIN_BRUSH));
            
            // Stops once the grass is past the width minus half a grass width; at localScaleX 4,
            // that means currX above 400 minus 73 = 327.
            if (currX > localScaleX * MIN_BRUSH_DISTANCE - GRASS_WIDTH / 2f)
                break;
            prevX = currX;      
            // Advances by a whole grass width but never beyond 51.1 units from the right edge, so
            // the last grass lines up with that edge.
            currX = currX+GRASS_WIDTH;
            if (currX > localScaleX * MIN_BRUSH_DISTANCE - 51.1f) {
                currX = localScaleX * MIN_BRUSH_DISTANCE - 51.1f;
            }
            
        }

    }

    /// <summary>
    /// currX is measured from the left edge; the limit is scale x times 100 plus 50. At the scale
    /// of one that ConstructMesh leaves, the limit is 150 and the stop threshold 0, so exactly one
    /// group is spawned.
    /// </summary>
    public void SpawnBrush() {
        float currX = EDGE_MARGIN_BRUSH;

        while(true) {            
            //Random start position, offseting a little to the left/right
            float stepOffset = UnityEngine.Random.Range(-50f, 0f);
            currX += stepOffset;
            
            // Get random length                      
            float plantWidth = UnityEngine.Random.Range(MIN_BRUSH_WIDTH, MAX_BRUSH_WIDTH);
            if (currX+plantWidth > transform.localScale.x * MIN_BRUSH_DISTANCE + EDGE_MARGIN_BRUSH) {
                plantWidth = transform.localScale.x * MIN_BRUSH_DISTANCE + EDGE_MARGIN_BRUSH - currX;
            }
            SpawnBrushGroup(currX, currX+plantWidth, transform.position.y + transform.localScale.y * EDGE_MARGIN_BRUSH);

            // After each group, a random gap of 100 to 500 is added, and the loop ends once there
            // is no room for a group of minimum width.
            currX = currX+plantWidth+UnityEngine.Random.Range(MIN_BRUSH_DISTANCE, MAX_BRUSH_DISTANCE);
            if (currX > transform.localScale.x * MIN_BRUSH_DISTANCE + EDGE_MARGIN_BRUSH - MIN_BRUSH_WIDTH)
                    break;
        }
    }
    
    /// <summary>
    /// xleft and xright are offsets from the ground's left edge; bushes start 50 in and are spaced
    /// BUSH_WIDTH apart, each shifted up to 50 to the left.
    /// </summary>
    private void SpawnBrushGroup(float xleft, float xright, float y) {
        float currX = EDGE_MARGIN_BRUSH;

        List<Vector2> positions = new List<Vector2>();

        while (true) {            
            // currX is the offset from xleft, so the stop test compares it with the group width.
            float spawnX = xleft + currX;
            //Random start position, offseting a little to the left/right
            float stepOffset = UnityEngine.Random.Range(-50f, 0f);                
            spawnX += stepOffset;
            currX = spawnX - xleft;

            // A position is added before the width test, so every group has at least one bush.
            positions.Add(new Vector2(spawnX, y));

            //Check if going too far (spawning out of width of the current Ground)
            if (currX > xright - xleft - 23.5f)
                break;
            currX = currX+BUSH_WIDTH;
        }

        // Shuffling changes only the order in which the bushes are instantiated, not their
        // positions.
        MathUtils.Shuffle<Vector2>(ref positions);
        foreach (Vector2 pos in positions) {
            // Each bush is the big or the small prefab with equal chance, placed from the left
            // edge at pos.x, 15 units above y and 6 units behind in z.
            Object prefab = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f ? BigBrush : SmallBrush;
            Transform bush = (Instantiate(prefab, new Vector3(transform.position.x-transform.localScale.x * EDGE_MARGIN_BRUSH + pos.x, pos.y + 15, transform.position.z+6), Quaternion.identity) as GameObject).transform;
            float randGrowth = UnityEngine.Random.Range(1.0f, MAX_BUSH_GROWTH);
            bush.localScale = bush.localScale*randGrowth;
            // Each bush is moved up by 15 units for every unit of randGrowth over one, so a bigger
            // bush is lifted more.
            bush.position = bush.position + Vector3.up*15*(randGrowth-1);
            // Each bush gets a random tilt of up to 10 degrees either way.
            bush.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-10f, 10f));
            string name = bush.gameObject.name;
            // Instantiate names a copy after its prefab followed by "(Clone)"; cutting at the
            // first '(' restores the prefab's name.
            name = name.Substring(0, name.IndexOf('('));
            bush.gameObject.name = name;
        }
    }

    /*-*-*-*-*-*-*-*-*-*-*/
    /* Editor Only Methods*/
    /*-*-*-*-*-*-*-*-*-*-*/
    
    ///////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Raises the draw gizmos.
    /// </summary>
    ///////////////////////////////////////////////////////////////////////
    void OnDrawGizmos()
    {
        // Drawn only in edit mode, when the transform still carries the scale that is multiplied
        // into the outline below.
        if (Application.isPlaying)
            return;
        
        switch (color)
        {
            case GroundColor.Green:
                Gizmos.color = Color.green;
                break;
            case GroundColor.Red:
                Gizmos.color = Color.red;
                break;
            case GroundColor.Blue:
                Gizmos.color = Color.blue;
                break;
            case GroundColor.Yellow:
                Gizmos.color = Color.yellow;
                break;
            case GroundColor.Magenta:
                Gizmos.color = Color.magenta;
                break;
        }

        Vector3 widthVector = width * transform.localScale.x * 0.5f * Vector3.right;
        Vector3 heightVector = height * transform.localScale.y * 0.5f * Vector3.up;

        Gizmos.DrawLine(transform.position - widthVector - heightVector, transform.position + widthVector - heightVector);
        Gizmos.DrawLine(transform.position - widthVector + heightVector, transform.position + widthVector + heightVector);
        Gizmos.DrawLine(transform.position - widthVector + heightVector, transform.position - widthVector - heightVector);
        Gizmos.DrawLine(transform.position + widthVector + heightVector, transform.position + widthVector - heightVector);
        // The last line is the diagonal from the top-right corner to the bottom-left corner.
        Gizmos.DrawLine(transform.position + widthVector + heightVector, transform.position - widthVector - heightVector);
    }

    /*****************/
    /* Runtime Methodds */
    /*****************/
    public void Departed() {
        // If shouldCrumble is not set, Departed does nothing.
        if (shouldCrumble) {
            Destroy(gameObject);
        }
    }
}
