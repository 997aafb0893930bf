using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One placeable object, read from its cell file: the link line, then "size;X;Z" in world units.
/// </summary>
public class CellSourceData {
    public string Link = string.Empty;
    public float ObjectSizeX = 20;
    public float ObjectSizeZ = 20;
}

/// <summary>
/// The world map for the editor: a grid of 20-unit cells, each a code and a rotation 0..3. A code
/// is a plain cell index, or index*10000 + row*100 + column for one part of a larger object.
/// </summary>
public class WorldGenerator : MonoBehaviour {

    public const int MapSize = 256;
    public static CellSourceData[] CellSource = new CellSourceData[10000];
    public string WorldFileName = "World.txt";

    private int[,] Cells = new int[MapSize, MapSize];
    private int[,] Rotations = new int[MapSize, MapSize];

    private static bool IsOnMap(int x, int z) {
        return (x >= 0) && (z >= 0) && (x < MapSize) && (z < MapSize);
    }

    public int GetCell(int x, int z) {
        return IsOnMap(x, z) ? Cells[x, z] : 0;
    }

    public int GetRotation(int x, int z) {
        return IsOnMap(x, z) ? Rotations[x, z] : 0;
    }

    public void SetCell(int x, int z, int code, int rotation) {
        if (!IsOnMap(x, z)) return;
        Cells[x, z] = code;
        Rotations[x, z] = rotation;
    }

    // Direction 1 or -1; the rotation wraps within 0..3.
    public void RotateCell(int x, int z, int direction) {
        if (!IsOnMap(x, z)) return;
        Rotations[x, z] = (Rotations[x, z] + direction + 4) % 4;
    }

    public void CreateNewMap() {
        Debug.Log("New map");
        Cells = new int[MapSize, MapSize];
        Rotations = new int[MapSize, MapSize];
    }

    /// <summary>
    /// Writes the non-empty cells, a line each: x;z;code;rotation.
    /// </summary>
    public void SaveWorld(string file) {
        List<string> lines = new List<string>();
        for (int x = 0; x < MapSize; x++) {
            for (int z = 0; z < MapSize; z++) {
                if (Cells[x, z] != 0) lines.Add(x + ";" + z + ";" + Cells[x, z] + ";" + Rotations[x, z]);
            }
        }
        File.WriteAllLines(file, lines.ToArray());
        Debug.Log("World saved: " + file + " Cells=" + lines.Count);
    }

    public void LoadWorld(string file) {
        if (!File.Exists(file)) { Debug.LogError("No world file: " + file); return; }
        CreateNewMap();
        foreach (string line in File.ReadAllLines(file)) {
            string[] parts = line.Split(';');
            if (parts.Length < 4) continue;
            SetCell(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]));
        }
        Debug.Log("World loaded: " + file);
    }

    /// <summary>
    /// Reads the resource "Cells/Cell" + the index in four digits into CellSource[index].
    /// </summary>
    public void LoadCellSourceByIndex(int index) {
        TextAsset textAsset = (TextAsset)Resources.Load("Cells/Cell" + index.ToString("0000"), typeof(TextAsset));
        // A missing file still gives the default one-cell size, so the editor goes on.
        if (textAsset == null) { Debug.LogError("Cannot find cell " + index); CellSource[index] = new CellSourceData(); return; }
        CellSourceData cell = new CellSourceData();
        using (StringReader sr = new StringReader(textAsset.text)) {
            string line;
            while ((line = sr.ReadLine()) != null) {
                string[] lineParts = line.Split(';');
                if (lineParts[0] == "link") cell.Link = lineParts[1];
                if (lineParts[0] == "size") {
                    cell.ObjectSizeX = float.Parse(lineParts[1]);
                    cell.ObjectSizeZ = float.Parse(lineParts[2]);
                }
            }
        }
        CellSource[index] = cell;
    }

    /// <summary>
    /// Gives markerObj a quad through the four corners in the order given.
    /// </summary>
    public void CreateTemplateMesh(int index, GameObject markerObj, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
        Mesh mesh = new Mesh();
        mesh.name = "Template" + index;
        mesh.vertices = new Vector3[] { p1, p2, p3, p4 };
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        markerObj.GetComponent<MeshFilter>().mesh = mesh;
    }
}
