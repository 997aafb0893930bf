/*
 * Runs a grid map editor camera. At start it loads a catalogue of placeable cells from text files.
 * Each frame it finds the 20-unit grid square under the mouse on the y = 0 plane, and the user
 * picks a cell from the on-screen list or a hotkey, rotates it and stamps it into the
 * WorldGenerator with a click. SetTemplate turns the chosen cell index and DefaultRotation into
 * the Template grid and a preview mesh on the marker. LateUpdate reads keys and mouse to place
 * cells, save or load the world, and orbit, pan and zoom the camera around a target transform.
 * Unity calls Update before LateUpdate, so SelectX and SelectZ are current when placement reads
 * them.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// One catalogue entry for the editor list: a cell index parsed from a file name, plus the group,
/// subgroup and display name parsed from that file's link path.
/// </summary>
public class CellReference {
    public int Index;
    public string Name = string.Empty;
    public string Group = string.Empty;
    public string SubGroup = string.Empty;

    public CellReference(int aIndex, string aName, string aGroup, string aSubGroup) {
        Index = aIndex;
        Name = aName;
        Group = aGroup;
        SubGroup = aSubGroup;
    }
}

/// <summary>
/// A button label in the group bar along the top of the editor GUI; Name is compared with
/// CellReference.Group when filtering the list.
/// </summary>
public class GroupReference {
    public string Name = string.Empty;

    public GroupReference(string aName) {
        Name = aName;
    }
}

public class EditorCamera : MonoBehaviour {
    
    public Transform markerObject;
    public GameObject markerObj;
    
    private Plane groundPlane;	

	public float distance = 5.0f;
	public float maxDistance = 20000;
	public float minDistance = 0.01f;
	public float xSpeed = 1200.0f;
	public float ySpeed = 1200.0f;
	
	public int yMinLimit = -800;
	public int yMaxLimit = 800;
	
	public int zoomRate = 40;
	
	public float panSpeed = 30.3f;
	public float zoomDampening = 5.0f;
	/// <summary>
	/// Overwritten by Shift+click with the cell under the cursor, which then becomes the template.
	/// </summary>
	public int DefaultCellIndex = 1822;
    public int TemplateIndex = 1822;    // Index of the cell to draw  
    public int TemplateSizeX = 1;
    public int TemplateSizeZ = 1;

    /// <summary>
    /// Only the first TemplateSizeX by TemplateSizeZ entries are read when placing. Multi-square
    /// entries pack the cell index, row and column as index*10000 + iz*100 + ix, e.g. index 1923
    /// with iz 2 and ix 3 gives 19230203.
    /// </summary>
    public int[ , ] Template = new int[130,130];

 	public Transform target;
	public Vector3 targetOffset;

    public Vector2 scrollPosition = Vector2.zero;
    public List<GroupReference> GroupReferences = new List<GroupReference>();
    public List<CellReference> CellReferences = new List<CellReference>();
    public string SelectedGroup = "Road";
    /// <summary>
    /// Scroll content height measured in the previous OnGUI call, so the scroll area lags one GUI
    /// pass behind a change of group.
    /// </summary>
    private int OldScrollSize = 100;

    /// <summary>
    /// Raw hit point of the mouse ray, shown only in the status line.
    /// </summary>
    float MouseX;
    float MouseZ;
    public int SelectX;
    public int SelectZ;
    /// <summary>
    /// Quarter turns 0 to 3, wrapped by the f and g keys; it selects the fill pattern in
    /// SetTemplate and is passed to SetCell.
    /// </summary>
    public int DefaultRotation;

    private float xDeg;
	private float yDeg;
	private float currentDistance;
	private float desiredDistance;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	/// <summary>
	/// Orientation used to place the camera behind the target; it only changes while orbiting with
	/// both mouse buttons held.
	/// </summary>
	private Quaternion rotation;
	private Vector3 position;

	private GameObject scene;
    private WorldGenerator world;
    /// <summary>
    /// Frame of the last SetTemplate call; LateUpdate ignores left-button releases for 30 frames
    /// after it.
    /// </summary>
    public int TemplateSetFrameCount;

    /// <summary>
    /// The marker's own mesh, captured in Update the first time the marker is seen and restored
    /// when the template is cleared.
    /// </summary>
    Mesh MeshBackup;

    public GUIStyle SubGroupStyle;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() 
    {
        Init();
    }

    public void Init() {
        Debug.Log("Init Editor");
        // Without an assigned target, a pivot is made distance units ahead of the camera so that
        // orbit and pan have a centre.
        if (!target) {
            GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + (transform.forward * distance);
            target = go.transform;
        }
        scene = GameObject.Find("_Scene");
        // If no object named _Scene exists, scene is null and this line throws; world is used by
        // LateUpdate, SetTemplate and OnGUI.
        world = scene.GetComponent<WorldGenerator>();
        
        Template[0,0] = 1822;
        
        groundPlane = new Plane (Vector3.up, new Vector3(0.0f, 0.0f, 0.0f));
        distance = Vector3.Distance(transform.position, target.position);
		currentDistance = distance;
		desiredDistance = distance;
		
		//be sure to grab the current rotations as starting points.
		position = transform.position;
		rotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;
		
		// Starting angles for orbit input; Vector3.Angle makes both lie between 0 and 180 degrees.
		xDeg = Vector3.Angle(Vector3.right, transform.right );
		yDeg = Vector3.Angle(Vector3.up, transform.up );

        // Group bar labels in display order; a cell only shows when its parsed Group equals the
        // selected label exactly.
        GroupReferences.Add(new GroupReference("_Ground"));
        GroupReferences.Add(new GroupReference("_Road A"));
        GroupReferences.Add(new GroupReference("_Road B"));
        GroupReferences.Add(new GroupReference("_Industry"));
        GroupReferences.Add(new GroupReference("_Nature"));
        GroupReferences.Add(new GroupReference("_Park"));
        GroupReferences.Add(new GroupReference("_Water"));
        GroupReferences.Add(new GroupReference("_World"));

        // Load Cell Meta Info for Editor
        string CellPath = "Assets/Resources/Cells/";
        // Files are found by listing this folder on disk but read through Resources.Load with the
        // extension removed, so each name must also resolve as a resource under Cells.
        DirectoryInfo dirInfo = new DirectoryInfo(CellPath);
        FileInfo[] FI = dirInfo.GetFiles("*.txt");

        foreach (FileInfo FInfo in FI)
        {
            string file = "Cells/"+FInfo.Name;
            file = file.Replace(".txt", string.Empty);
            TextAsset textAsset = (TextAsset)Resources.Load(file, typeof(TextAsset));
            if (textAsset == null) { Debug.Log("File is null");  continue;  }
            
            StringReader sr = new StringReader(textAsset.text);
            using (sr)
            {
                // Load link attribute (Textpath)
                string line = sr.ReadLine();
                if (line != null)
                {
                    string[] lineParts = line.Split(';');
                    // Only files whose first line starts with the field link are catalogued; that
                    // line must contain a ';' so that lineParts[1] exists.
                    if (lineParts[0] == "link")
                    {
                        if (lineParts[1] == string.Empty) Debug.LogError(FInfo.Name);
                        else
                        {
                            // The cell index is the four characters from offset 4 of the file
                            // name; if they do not parse, or parse to 0, the file is skipped.
                            string CellIndex = FInfo.Name.Substring(4, 4);
                            int Index = 0;
                            int.TryParse(CellIndex, out Index);
                            if (Index != 0)
                            {
                                // Find sub string for file name
                                int first = lineParts[1].IndexOf("\\");
                                string Group = lineParts[1].Substring(0, first);
                                int last = lineParts[1].LastIndexOf("\\");
                                string SubGroup = string.Empty;
                                // Name starts 7 characters after the last backslash.
                                string Name = lineParts[1].Substring(last+7, lineParts[1].Length - last - 7);
                                
                                // With a single backslash first equals last and SubGroup stays
                                // empty; otherwise it is the text between them, e.g. Curves in
                                // Road\Curves\...
                                if (last > first) {
                                    SubGroup = lineParts[1].Substring(first + 1, last - first - 1);
                                    Name = lineParts[1].Substring(last + 7, lineParts[1].Length - last - 7);
                                }
                                CellReferences.Add(new CellReference(Index, Name, Group, SubGroup));
                            }
                        }
                    }
                }
            }
        }

    }
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() 
    {
        // When the ray misses the ground plane (looking up or parallel to it), the selection and
        // marker keep last frame's values.
        Ray cursorRay = Camera.main.ScreenPointToRay (Input.mousePosition);
        float rayDistance;
        if (groundPlane.Raycast (cursorRay, out rayDistance)) 
        {
            Vector3 hitPoint = cursorRay.GetPoint(rayDistance);
            
            MouseX = hitPoint.x;
            MouseZ = hitPoint.z;
            // Snaps to 20-unit squares with a 10-unit offset: x = 35 gives 45 / 20 = 2.25, so
            // SelectX = 2. The int cast truncates toward zero, so any x above -30 and below 10
            // gives 0.
            SelectX = (int)((hitPoint.x+10) / 20);
            SelectZ = (int)((hitPoint.z+10) / 20);
            // Centres the marker on the footprint: square 2 with TemplateSizeX 3 puts it at 40 +
            // 30 = 70.
            hitPoint = new Vector3(SelectX*20 + TemplateSizeX*10, 0, SelectZ*20 + TemplateSizeZ*10);
            markerObject.position = hitPoint;
            
            if ((markerObj != null) && (MeshBackup == null)) {
                MeshBackup = markerObj.GetComponent<MeshFilter>().mesh;
            }
        }
    }

    /// <summary>
    /// Sets the template.
    /// </summary>
    /// <param name="sx">Sx.</param>
    /// <param name="sz">Sz.</param>
    /// <param name="index">Index.</param>
    private void SetTemplate(int sx, int sz, int index) {

        // Index 0 or above 10000 clears the template, -1 rebuilds the current index after a
        // rotation, and any other value selects that cell. The sx and sz arguments are replaced
        // from the cell's ObjectSize divided by 20, so callers' values do not set the footprint.
        TemplateSetFrameCount = Time.frameCount;
        Debug.Log("Set Template " + index + " Rote=" + DefaultRotation);

        // Clearing restores the backed-up marker mesh and a flat 20 by 2 by 20 scale, then sets
        // TemplateIndex to 0. The marker is hidden only when TemplateIndex was already 0 on entry.
        if ((index == 0) || (index > 10000) || ((index == -1) && (TemplateIndex > 10000))) 
        {
            if (TemplateIndex == 0) 
            {
                markerObj.SetActive(false);
            }
    	    markerObj.GetComponent<MeshFilter>().mesh = MeshBackup;
		    markerObject.localScale = new Vector3(20,2,20);
            TemplateIndex = 0;
            return;
        }
        markerObj.SetActive(true);
        
        // If index = -1 take the current one else use the new one
        if (index != -1) {
            TemplateIndex = index;
        }
        
        // Runs before the CellSource entry for this index is read on the next lines.
        world.LoadCellSourceByIndex(TemplateIndex);
        
        // E.g. an object 60 by 40 units gives sx = 3 and sz = 2; sizes under 20 give 0, and the
        // fill loops then do nothing.
        sx = (int)(WorldGenerator.CellSource[TemplateIndex].ObjectSizeX / 20);
        sz = (int)(WorldGenerator.CellSource[TemplateIndex].ObjectSizeZ / 20);
        
        // The default corners outline one 20-unit square (half-width 10) around the marker centre.
        // They are passed to CreateTemplateMesh in the order hitpointObj to hitpointObj4.
        float x = 10;
        float z = 10;
        
        Vector3 hitpointObj = new Vector3(-x, 0, z);
        Vector3 hitpointObj2 = new Vector3(x, 0, z);
        Vector3 hitpointObj3 = new Vector3(x, 0, -z);
        Vector3 hitpointObj4 = new Vector3(-x, 0, -z);

        // Negative sizes keep a single-square template and leave TemplateSizeX, TemplateSizeZ and
        // the corners unchanged.
        if ((sx <= -1) && (sz <= -1)) 
        {
            Template[0, 0] = TemplateIndex;
        } else 
        {
            // Each rotation swaps or keeps the footprint axes and relabels the four corners, so
            // the same corner list turns by a quarter step. E.g. sx = 2, sz = 3 at rotation 0
            // gives TemplateSizeX 3 and TemplateSizeZ 2, with half-extents x = 30 and z = 20.
            if (DefaultRotation == 0) 
            {
                TemplateSizeX = sz;
                TemplateSizeZ = sx;
                x = TemplateSizeX*10;
                z = TemplateSizeZ*10;
                hitpointObj2 = new Vector3(-x, 0, z);
                hitpointObj3 = new Vector3(x, 0, z);
                hitpointObj4 = new Vector3(x, 0, -z);
                hitpointObj = new Vector3(-x, 0, -z);
                
                // Rotation 0 stores part (ix, iz) at Template[iz, ix]; the other rotations mirror
                // one or both indices, e.g. rotation 2 with sx = 2, sz = 3 puts part (0, 0) at
                // Template[2, 1].
                for (int ix = 0; ix < sx; ix++)
                {
                    for (int iz = 0; iz < sz; iz++) 
                    {
                        Template[iz, ix] = TemplateIndex * 10000 + iz * 100 + ix;
                    }
                }
            } else 
            if (DefaultRotation == 1) 
            {
               TemplateSizeX = sx;
               TemplateSizeZ = sz;
               x = TemplateSizeX*10;
               z = TemplateSizeZ*10;
               hitpointObj3 = new Vector3(-x, 0, z);
               hitpointObj4 = new Vector3(x, 0, z);
               hitpointObj = new Vector3(x, 0, -z);
               hitpointObj2 = new Vector3(-x, 0, -z);
               
               for (int ix = 0; ix < sx; ix++)
                {
                    for (int iz = 0; iz < sz; iz++) 
                    {
                        Template[sx - ix - 1, iz] = TemplateIndex * 10000 + iz * 100 + ix;
                    }
                }    
            }  else 
            if (DefaultRotation == 2) 
            {
                TemplateSizeX = sz;
                TemplateSizeZ = sx;
                x = TemplateSizeX*10;
                z = TemplateSizeZ*10;
                hitpointObj4 = new Vector3(-x, 0, z);
                hitpointObj = new Vector3(x, 0, z);
                hitpointObj2 = new Vector3(x, 0, -z);
                hitpointObj3 = new Vector3(-x, 0, -z);    
                for (int ix = 0; ix < sx; ix++)
                {
                    for (int iz = 0; iz < sz; iz++) 
                    {
                        Template[sz - iz - 1, sx - ix - 1] = TemplateIndex * 10000 + iz * 100 + ix;
                    }
                }  
            } else 
            if (DefaultRotation == 3) 
            {
               TemplateSizeX = sx;
               TemplateSizeZ = sz;
               x = TemplateSizeX*10;
               z = TemplateSizeZ*10;
    		   hitpointObj = new Vector3(-x, 0, z);
    		   hitpointObj2 = new Vector3(x, 0, z);
    		   hitpointObj3 = new Vector3(x, 0, -z);
    		   hitpointObj4 = new Vector3(-x, 0, -z);    
               for (int ix = 0; ix < sx; ix++)
                {
                    for (int iz = 0; iz < sz; iz++) 
                    {
                        Template[ix, sz - iz - 1] = TemplateIndex * 10000 + iz * 100 + ix;
                    }
                }  
            } 
            
            // A 1 by 1 cell is stored as its plain index instead of the packed index*10000 form
            // written above.
            if ((sx == 1) && (sz == 1)) 
            {   // Handle all objects with size 1
                Template[0, 0] = TemplateIndex;
            }
        }
 
		// The preview is built at unit scale from the four corners, replacing the 20 by 2 by 20
		// scale of the empty marker.
		markerObject.localScale = new Vector3(1,1,1);
		world.CreateTemplateMesh(TemplateIndex, markerObj,hitpointObj, hitpointObj2, hitpointObj3, hitpointObj4);  
    }

	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate() 
	{
	    // Skips all input handling until Init has found the world.
	    if (world == null) {
            Debug.LogError("World handle is null");
            return;
        }

		// Speed in units per second: 50 normally, 10 with LeftShift and 200 with RightShift, which
		// wins when both are held because it is tested last.
		float moveSpeed = 50 * Time.deltaTime;

		if (Input.GetKey (KeyCode.LeftShift)) {
            moveSpeed = 10 * Time.deltaTime;
		}
        if (Input.GetKey(KeyCode.RightShift))
        {
            moveSpeed = 200 * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            MoveForwards(moveSpeed);
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            MoveForwards(-moveSpeed);
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Strafe(-moveSpeed);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            Strafe(moveSpeed);
        }
        if (Input.GetKey(KeyCode.PageUp))
        {
            Lift(moveSpeed);
        }
        if (Input.GetKey(KeyCode.PageDown))
        {
            Lift(-moveSpeed);
        }
        // Acts on release of the left button alone, and not within 30 frames of SetTemplate, so
        // the release of a click on a list button does not also stamp the new template.
        if ((Input.GetMouseButtonUp(0) && !Input.GetMouseButton(1)) && (Time.frameCount > (TemplateSetFrameCount + 30)))
        {
            // Shift+click picks up the cell and rotation under the cursor and makes them the
            // template.
            if (Input.GetKey(KeyCode.LeftShift))
            {
                DefaultCellIndex = world.GetCell(SelectX, SelectZ);
				DefaultRotation = world.GetRotation(SelectX, SelectZ);
                SetTemplate(1, 1, DefaultCellIndex);
            }
            else if (TemplateIndex != 0) 
            {
                // Stamps the footprint with its lower corner at the selected square, writing
                // Template[ix, iz] with the current rotation.
                for (int ix = 0; ix < TemplateSizeX; ix++) {
				    for (int iz = 0; iz < TemplateSizeZ; iz++) {
					    world.SetCell(SelectX + ix, SelectZ + iz, Template[ix, iz], DefaultRotation);
                    }
                }
            }
        }
        
        // Save world
        if (Input.GetKeyUp("s"))
        {
            world.SaveWorld(world.WorldFileName);
        }
        
        // Load world
        if (Input.GetKeyUp("l"))
        {
            world.LoadWorld(world.WorldFileName);
        }
        
        // Hotkeys select fixed cell indices, and SetTemplate recomputes the sizes passed here;
        // Escape passes 0 to clear the template.
        if (Input.GetKeyUp("w"))
        {
            SetTemplate(25, 25, 1923);      // Water
        }
        if (Input.GetKeyUp("h"))
        {
            SetTemplate(25, 25, 1402);    // Nature
        }
        if (Input.GetKeyUp("j"))
        {
            SetTemplate(25, 25, 1422);    //-- Parks
        }
        if (Input.GetKeyUp("e"))
        {
            SetTemplate(5, 10, 1921);    //-- Road Deceleration 
        }
        if (Input.GetKeyUp("escape"))
        {
            SetTemplate(5, 10, 0);    //-- Empty
        }
        if (Input.GetKeyUp("r"))
        {
            SetTemplate(10, 25, 1920);    //-- Taxi Start
        }
        if (Input.GetKeyUp("q"))
        {
            SetTemplate(1, 1, 1822);    //-- Ground
        }
        if (Input.GetKeyUp("t"))
        {
            SetTemplate(1, 1, 1925);    //-- tile
        }
        if (Input.GetKeyUp("z"))
        {
            SetTemplate(1, 1, 1926);    //-- Solid
        }
        
        // Rotate Marker
        if (Input.GetKeyUp("g"))
        {
            // Rotate with cell only in marker mode
            if (TemplateIndex > 0)
            {
                // Turns back a quarter step, wrapping from 0 to 3, then passes -1 to rebuild the
                // template for the current index.
                DefaultRotation--;
                if (DefaultRotation < 0) DefaultRotation = 3;
                SetTemplate(1, 1, -1);
            }
            else
            {
                // With no template, the cell under the cursor is rotated in the world instead.
                world.RotateCell(SelectX, SelectZ, -1);
            }
            
        }
        if (Input.GetKeyUp("f"))
        {
            // Rotate with cell only in marker mode
            if (TemplateIndex > 0)
            {
                // Forward quarter step, wrapping from 3 back to 0.
                DefaultRotation++;
                if (DefaultRotation > 3) DefaultRotation = 0;
                SetTemplate(1, 1, -1);
            }
            else
            {
                world.RotateCell(SelectX, SelectZ, 1);
            }
            
        }

        // Ctrl+Alt+middle drag zooms by a step proportional to the current distance. The branches
        // are exclusive, so orbit wins over pan when both buttons are held.
        if (Input.GetMouseButton(2) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt))
        {
			desiredDistance -= Input.GetAxis ("Mouse Y") * Time.deltaTime * zoomRate*0.125f * Mathf.Abs (desiredDistance);
        } else 
        if ((Input.GetMouseButton(0)) && (Input.GetMouseButton(1)))
        {
            // Mouse motion scaled by speed times 0.05 feeds the yaw and pitch, and the camera
            // eases by deltaTime * zoomDampening toward the new rotation each frame.
            xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.05f;
            yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.05f;
            yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
            desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
            currentRotation = transform.rotation;
				
            rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
            transform.rotation = rotation;
        }
            else 
            if (Input.GetMouseButton(1))
            {
                // Panning moves the target, not the camera, along the camera's right and up
                // directions; the camera follows through the position update below.
                target.rotation = transform.rotation;
                target.Translate(Vector3.right * -Input.GetAxis("Mouse X") * panSpeed);
                target.Translate(transform.up * -Input.GetAxis("Mouse Y") * panSpeed, Space.World);
			
            }
		
             // Scroll zoom also scales with distance: at 100 units, a scroll of 0.1 with deltaTime
             // 0.02 and zoomRate 40 moves 0.1 * 0.02 * 40 * 100 = 8 units closer.
             desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * zoomRate * Mathf.Abs(desiredDistance);

			
			desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
			// currentDistance eases toward the clamped target distance for a smooth zoom.
			currentDistance = Mathf.Lerp(currentDistance, desiredDistance, Time.deltaTime * zoomDampening);
			
			// Runs every frame, even without input: the camera sits currentDistance behind the
			// target along the rotation's forward axis, shifted by targetOffset.
			position = target.position - (rotation*Vector3.forward * currentDistance + targetOffset);
			transform.position = position;
	}
	
	// Functions to stear the camera
	void MoveForwards(float aVal)
	{
		// Forward is flattened to the ground plane so the arrow keys never change height; looking
		// straight down leaves a zero vector and no forward motion.
		Vector3 fwd = transform.forward;
		fwd.y = 0;
		fwd.Normalize();
		target.transform.position += aVal * fwd;
	}
	void Strafe(float aVal)
	{
		target.transform.position += aVal * transform.right;
	}	
	void Lift(float aVal)
	{
		target.transform.position += aVal * transform.up;
	}	
	
	/// <summary>
	/// Wraps the angle by one turn at most, then clamps it, e.g. 370 becomes 10 before clamping.
	/// </summary>
	static float ClampAngle(float angle, float min, float max){
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}

    void OnGUI()
    {
        // Shows the selected square, the rotation, the world's cell at that square and the raw hit
        // point.
        GUI.Label(new Rect(10, Screen.height-20, 600, 30), "[EC] X=" + SelectX + " Z=" + SelectZ + " DefaultRotation=" + DefaultRotation + " CurrentCellIndex=" + world.GetCell(SelectX,SelectZ) + " MouseX=" + MouseX + " MouseZ=" + MouseZ);
        if (GUI.Button(new Rect(0, Screen.height - 70, 100, 30), "New"))
        {
            world.CreateNewMap();
        }
        
        // Group buttons sit 100 pixels apart along the top; clicking one filters the list below.
        for (int ig = 0; ig < GroupReferences.Count; ig++)
        {
           if (GUI.Button(new Rect(ig*100, 0, 100, 30), GroupReferences[ig].Name))
           {
                SelectedGroup = GroupReferences[ig].Name;
           }
        }
        
        // The content height comes from the previous pass, because the total is only known after
        // the loop.
        scrollPosition = GUI.BeginScrollView(new Rect(1, 140, 240, Screen.height-140),scrollPosition, new Rect(0, 0, 224, OldScrollSize));
        int ic = 0;
        string oldSubGroup = string.Empty;
        for (int ig = 0; ig < CellReferences.Count; ig++)
        {
            if (CellReferences[ig].Group == SelectedGroup)
            {
            
                // A header is drawn whenever the subgroup differs from the previous entry shown.
                // Entries share one header only when they are adjacent in CellReferences, which
                // follows the file listing order. A leading empty subgroup gets no header.
                if (CellReferences[ig].SubGroup != oldSubGroup)
                {
                    // A header is drawn as a button, but its click is ignored.
                    GUI.Button(new Rect(0, ic*30, 224, 26), CellReferences[ig].SubGroup, SubGroupStyle);
                    oldSubGroup = CellReferences[ig].SubGroup;
                    ic++;
                }
                
                if (GUI.Button(new Rect(0, ic*30, 224, 26), CellReferences[ig].Name))
                {
                    Debug.Log("On GUI Press");
                    // Choosing an entry builds its template; the 30-frame wait in LateUpdate keeps
                    // this click's release from placing it.
                    SetTemplate(1, 1, CellReferences[ig].Index);
                }
                
                ic++;
            }
        }
        OldScrollSize = ic*30;
        GUI.EndScrollView();

    }
}
