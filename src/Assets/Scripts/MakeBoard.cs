/*
 * Builds the board once at Awake. It makes 84 tile objects, then walks a shared cursor (x, y)
 * through a fixed layout, and the setup helpers fill the next slot at the cursor. After that, each
 * tile gets its mesh and palette material, and four colored path overlays are added.
 * ReBuildGameBoard later swaps materials for GameManager's palette, relying on the tiles and
 * "Path-" names created here.
 */
using UnityEngine;

public class MakeBoard : MonoBehaviour {
    public Mesh[] BoardMesh; //board mesh elements to construct path
    public Material[] materialColors; //    material indexed by: color + colorIndex*4,  colorIndex in range(colors)
    /// <summary>
    /// Palette selector: with colorIndex 2, a color-3 tile uses materialColors[11], so the array
    /// needs four entries per palette.
    /// </summary>
    int colorIndex;

    public BoardInfo board;

    /// <summary>
    /// A tile's color value indexes this array; the labels also build the "Path-" names that
    /// ReBuildGameBoard searches for.
    /// </summary>
    readonly string[] elementColorLabel = {"Red",  "Green","Blue",  "Yellow"};

    /// <summary>
    /// Cursor state shared by the setup helpers; index is the last filled slot of board.roads and
    /// ends at 83.
    /// </summary>
    int currentColor,index;
    float x,y;

    /// <summary>
    /// Must run after a setup helper has stored type, color and index; e.g. slot 0 with color 0 is
    /// named "0-&lt;mesh name&gt;-Red".
    /// </summary>
    void ConstructBoardElement(RoadInfo info){
        info.gameObject.name=info.index.ToString()+"-"+BoardMesh[info.elementType].name + "-"+elementColorLabel[info.elementColor];
        info.gameObject.AddComponent<MeshFilter>().mesh=BoardMesh[info.elementType];
        info.gameObject.AddComponent<MeshRenderer>().material=materialColors[info.elementColor+colorIndex*4];
        info.AddChessPosition();
    }

    /// <summary>
    /// Steps backwards with wrap: starting from 1 it yields 0, 3, 2, 1, 0..., so consecutive ring
    /// tiles cycle through the four colors.
    /// </summary>
    int nextColor(){
        currentColor--;
        if(currentColor==-1)currentColor=3;
        return currentColor;
    }

    Vector3 GetAngle(int angle){
        return new Vector3(0,angle,0);
    }

    /// <summary>
    /// Maps layout coordinates onto the XZ plane at height 0.
    /// </summary>
    Vector3 GetPosition(float  pointX,float pointY){
        return new Vector3(pointX,0,pointY);
    }

    /// <summary>
    /// Callers set x and y first; the fixed layout makes exactly 84 setup calls, matching the array
    /// size.
    /// </summary>
    void  SetupElementInfo(int elementType,int angle){
        index++;
        currentColor=nextColor();
        board.roads[index].transform.localPosition=GetPosition(x,y);
        board.roads[index].transform.localEulerAngles=GetAngle(angle);
        board.roads[index].elementType=elementType;
        board.roads[index].elementColor=currentColor;
        board.roads[index].index=index;
    }

    /// <summary>
    /// Takes the color from the caller and leaves the ring's color cycle untouched.
    /// </summary>
    void  SetupElementInfoWithColor(int elementColor,int elementType,int angle){
        index++;
        board.roads[index].transform.localPosition=GetPosition(x,y);
        board.roads[index].transform.localEulerAngles=GetAngle(angle);
        board.roads[index].elementType=elementType;
        board.roads[index].elementColor=elementColor;
        board.roads[index].index=index;
    }

    void Awake(){
        BuildGameBoard();
    }

    /// <summary>
    /// Assumes BuildGameBoard already ran, so every slot has a MeshRenderer.
    /// </summary>
    public void ReBuildGameBoard(){
        colorIndex=GameManager.Instance().colorIndex;
        foreach(var road in board.roads){
            road.gameObject.GetComponent<MeshRenderer>().material=materialColors[road.elementColor+colorIndex*4];
        }
        for(int i=0;i<4;++i){
            // A missing overlay is skipped.
            var path=board.transform.FindChild("Path-"+elementColorLabel[i]);
            if(path){
                path.GetComponent<MeshRenderer>().material=materialColors[i+colorIndex*4];
            }
        }
    }

    void BuildGameBoard(){
        colorIndex=GameManager.Instance().colorIndex;
        // 84 = 52 ring tiles + 4 home lanes of 6 + 4 type-2 pieces + 4 type-1 pieces.
        board.roads=new RoadInfo[84];
        for(int i=0;i<board.roads.Length;++i){
            var tile=new GameObject();
            tile.layer=LayerMask.NameToLayer("Background Layer");
            var road=tile.AddComponent<RoadInfo>();
            board.roads[i]=road;
            tile.transform.parent=board.transform;
        }      
        // Starting at 1 makes the first ring tile color 0; index -1 lets the first pre-increment
        // fill slot 0.
        currentColor=1;
        index=-1;

        x=2;
        y=-7.5f;
        // Ring layout: each loop steps the cursor one unit per tile, and the .5 coordinates place
        // type-4 pieces between runs.
        for(int i=0;i<5;++i,x--){
            SetupElementInfo(3,90);
        }
        x=-3.5f;
        SetupElementInfo(4,90);
        y=-6;
        for(int i=0;i<2;++i,y++){
            SetupElementInfo(3,0);
        }
        y=-3.5f;
        SetupElementInfo(4,180);   
        SetupElementInfo(4,0);
        x=-5;
        for(int i=0;i<2;++i,x--){
            SetupElementInfo(3,90);
        }
        x=-7.5f;
        SetupElementInfo(4,90);
        y=-2;
        for (int i=0; i<5; ++i,y++) {
            SetupElementInfo(3,0);
        }
        y=3.5f;
        SetupElementInfo(4,180);

        x=-6;
        for(int i=0;i<2;++i,x++){
            SetupElementInfo(3,90);
        }
        x=-3.5f;
        SetupElementInfo(4,270);
        SetupElementInfo(4,90);
        y=5;
        for(int i=0;i<2;++i,y++){
            SetupElementInfo(3,0);
        }
        y=7.5f;
        SetupElementInfo(4,180);
        x=-2;
        for(int i=0;i<5;++i,x++){
            SetupElementInfo(3,90);
        }
        x=3.5f;
        SetupElementInfo(4,270);

        y=6;
        for(int i=0;i<2;++i,y--){
            SetupElementInfo(3,0);
        }
        y=3.5f;
        SetupElementInfo(4,0);
        SetupElementInfo(4,180);
        x=5;
        for(int i=0;i<2;++i,x++){
            SetupElementInfo(3,90);
        }
        x=7.5f;
        SetupElementInfo(4,270);
        y=2;
        for(int i=0;i<5;++i,y--){
            SetupElementInfo(3,0);
        }
        y=-3.5f;
        SetupElementInfo(4,0);
        x=6;
        for(int i=0;i<2;++i,x--){
            SetupElementInfo(3,90);
        }
        x=3.5f;
        SetupElementInfo(4,90);  
        SetupElementInfo(4,270);
        y=-5;
        for(int i=0;i<2;++i,y--){
            SetupElementInfo(3,0);
        }
        y=-7.5f;
        SetupElementInfo(4,0);  

        // Home lanes start at slot 52: per color, five type-5 tiles moving toward the origin, then
        // a type-6 piece 0.09 from it at a diagonal yaw.
        x=0;
        y=6;
        for(int i=0;i<5;++i,y--){
            SetupElementInfoWithColor(0,5,90);
        }
        y=0.09f;
        SetupElementInfoWithColor(0,6,225);
        x=-6;
        y=0;
        for(int i=0;i<5;++i,x++){
            SetupElementInfoWithColor(1,5,0);
        }
        x=-0.09f;
        SetupElementInfoWithColor(1,6,135);
        x=0;
        y=-6;
        for(int i=0;i<5;++i,y++){
            SetupElementInfoWithColor(2,5,90);
        }
        y=-0.09f;
        SetupElementInfoWithColor(2,6,45);
        x=6;
        y=0;
        for(int i=0;i<5;++i,x--){
            SetupElementInfoWithColor(3,5,0);
        }
        x=0.09f;
        SetupElementInfoWithColor(3,6,315);


        // Slots 76-79 get one type-2 piece per color near the edge; slots 80-83 get the type-1
        // corner pieces at ±6.7.
        x=4;
        y=8.5f;
        SetupElementInfoWithColor(0,2,0);
        x=-8.5f;
        y=4;
        SetupElementInfoWithColor(1,2,270);
        x=-4;
        y=-8.5f;
        SetupElementInfoWithColor(2,2,180);
        x=8.5f;
        y=-4;
        SetupElementInfoWithColor(3,2,90);



        x=6.7f;
        y=6.7f;
        SetupElementInfoWithColor(0,1,0);
        x=-6.7f;
        y=6.7f;
        SetupElementInfoWithColor(1,1,0);
        x=-6.7f;
        y=-6.7f;
        SetupElementInfoWithColor(2,1,0);
        x=6.7f;
        y=-6.7f;
        SetupElementInfoWithColor(3,1,0);

        // Meshes are attached only after all 84 slots hold their data.
        for(int i=0;i<=index;++i){
            ConstructBoardElement(board.roads[i]);
        }


        // Slots 54, 60, 66 and 72 lie in the home lanes filled at slots 52-75.
        ConstructPath(0,board.roads[66].transform.position,270);
        ConstructPath(1,board.roads[72].transform.position,180);
        ConstructPath(2,board.roads[54].transform.position,90);
        ConstructPath(3,board.roads[60].transform.position,0);

    }


    /// <summary>
    /// The overlay uses mesh 7, is parented to the board and sits 0.5 above the given position.
    /// </summary>
    void ConstructPath(int pathColor, Vector3 location, float angle){
        var path=new GameObject();
        path.layer=LayerMask.NameToLayer("Background Layer");
        path.name="Path-"+elementColorLabel[pathColor];
        path.AddComponent<MeshFilter>().mesh=BoardMesh[7];
        path.AddComponent<MeshRenderer>().material=materialColors[pathColor+colorIndex*4];
        path.transform.parent=board.transform;
        path.transform.localPosition=location+ new Vector3(0,0.5f,0);
        path.transform.localEulerAngles = new Vector3(0, angle, 0);
    }
}
