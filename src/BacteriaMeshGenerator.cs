/*
 * Replaces a bacterium's per-segment renderers with one generated capsule-like mesh. Start finds
 * the BacteriaBase on the same object, hides each segment's renderer and builds the mesh. Update
 * rebuilds it when the segment count differs from the mesh's vertex count divided by four.
 * GenerateMesh converts segment positions to local space, joins each consecutive pair with an open
 * cylinder and caps the first and last points with hemispheres. All of these append to shared
 * vertex, normal and triangle lists.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class BacteriaMeshGenerator : MonoBehaviour
{
    public float radius = 0.5f;
    /// <summary>
    /// Number of points around each circle, unrelated to the bacterium's body segments.
    /// </summary>
    public int segments = 12;
    /// <summary>
    /// Number of latitude bands in each end hemisphere.
    /// </summary>
    public int rings = 6;
    public Material bacteriaMaterial;
    private BacteriaBase bacteria;
    private MeshFilter meshFilter;

    private MeshRenderer meshRenderer;

    private void Start()
    {
        bacteria = GetComponent<BacteriaBase>();
        meshFilter = GetComponent<MeshFilter>();
        meshRenderer = GetComponent<MeshRenderer>();

        if (bacteriaMaterial != null)
            meshRenderer.material = bacteriaMaterial;
        else
            Debug.LogError("BacteriaMeshGenerator: material not assigned!");

        // Hides the individual segment renderers so only the generated mesh is drawn.
        foreach (GameObject seg in bacteria.Segments)
        {
            Renderer r = seg.GetComponent<Renderer>();
            if (r != null) r.enabled = false;
        }

        GenerateMesh();
    }

    private void Update()
    {
        int currentSegments = bacteria.Segments.Count;
        // The null-conditional makes the right side null when no mesh exists yet, so the
        // comparison is unequal and a build is attempted.
        if (currentSegments != meshFilter.sharedMesh?.vertexCount / 4) GenerateMesh();
    }

    private void GenerateMesh()
    {
        // A body needs at least two points to form a cylinder; otherwise the existing mesh is left
        // in place.
        if (bacteria.Segments.Count < 2) return;

        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector3> localSegmentPositions = new List<Vector3>();

        foreach (GameObject seg in bacteria.Segments)
            localSegmentPositions.Add(transform.InverseTransformPoint(seg.transform.position));

        for (int i = 0; i < localSegmentPositions.Count - 1; i++)
            BuildCylinder(vertices, triangles, normals, localSegmentPositions[i], localSegmentPositions[i + 1], radius);
        if (localSegmentPositions.Count > 0)
        {
            BuildHemisphere(vertices, triangles, normals, localSegmentPositions[0], radius, true);
            BuildHemisphere(vertices, triangles, normals, localSegmentPositions[localSegmentPositions.Count - 1],
                radius, false);
        }

        Mesh mesh = new Mesh();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.normals = normals.ToArray();
        mesh.RecalculateBounds();
        // The mesh it replaces was built here too; destroying it keeps meshes from piling up.
        if (meshFilter.sharedMesh != null) Destroy(meshFilter.sharedMesh);
        meshFilter.mesh = mesh;
    }

    private void BuildCylinder(List<Vector3> verts, List<int> tris, List<Vector3> norms, Vector3 start, Vector3 end,
        float r)
    {
        // Builds an orthonormal frame around the axis: right is perpendicular to the axis and
        // world up, and up is recomputed perpendicular to both.
        Vector3 dir = (end - start).normalized;
        Vector3 up = Vector3.up;
        Vector3 right = Vector3.Cross(dir, up).normalized;
        up = Vector3.Cross(right, dir).normalized;

        // With 12 points around the circle, each step is 30 degrees.
        float angleStep = 360f / segments;
        int startIdx = verts.Count;

        // The loop runs to segments inclusive, so the seam vertex at 360 degrees is duplicated: 13
        // start/end pairs, or 26 vertices, for 12 points around.
        for (int i = 0; i <= segments; i++)
        {
            float angle = i * angleStep * Mathf.Deg2Rad;
            Vector3 offset = (right * Mathf.Cos(angle) + up * Mathf.Sin(angle)) * r;
            verts.Add(start + offset);
            // Side normals point radially out from the axis.
            norms.Add(offset.normalized);
            verts.Add(end + offset);
            norms.Add(offset.normalized);
        }

        for (int i = 0; i < segments; i++)
        {
            // Vertices a and b are the start and end at angle i, and c and d the same at angle i +
            // 1; each quad between them becomes two triangles.
            int a = startIdx + i * 2;
            int b = startIdx + i * 2 + 1;
            int c = startIdx + (i + 1) * 2;
            int d = startIdx + (i + 1) * 2 + 1;
            tris.Add(a);
            tris.Add(b);
            tris.Add(c);
            tris.Add(b);
            tris.Add(d);
            tris.Add(c);
        }
    }

    private void BuildHemisphere(List<Vector3> verts, List<int> tris, List<Vector3> norms, Vector3 center, float r,
        bool isHead)
    {
        // The 90-degree cap is split into rings bands, for example 15 degrees each with 6 rings.
        float angleStep = 360f / segments;
        float lat = 90f / rings;
        int startIdx = verts.Count;

        Vector3 direction;
        // Each cap faces away from the body: the head away from the second segment, and the tail
        // away from the second-to-last.
        if (isHead && bacteria.Segments.Count > 1)
            direction = (center - transform.InverseTransformPoint(bacteria.Segments[1].transform.position)).normalized;
        else if (!isHead && bacteria.Segments.Count > 1)
        {
            Vector3 prev = transform.InverseTransformPoint(
                bacteria.Segments[bacteria.Segments.Count - 2].transform.position);
            direction = (center - prev).normalized;
        }
        else
            direction = Vector3.forward;

        Vector3 up = Vector3.up;
        // Swaps the reference vector when the cap direction is nearly vertical, since a cross
        // product with a near-parallel vector is almost zero.
        if (Mathf.Abs(Vector3.Dot(direction, up)) > 0.99f) up = Vector3.right;
        Vector3 right = Vector3.Cross(direction, up).normalized;
        up = Vector3.Cross(right, direction).normalized;

        for (int i = 0; i <= rings; i++)
        {
            // Ring 0 is the pole, at radius 0 and r ahead of the centre; the last ring is the
            // equator, at radius r level with the centre.
            float latAngle = i * lat * Mathf.Deg2Rad;
            float ringRadius = r * Mathf.Sin(latAngle);
            float forward = r * Mathf.Cos(latAngle);
            for (int j = 0; j <= segments; j++)
            {
                float lonAngle = j * angleStep * Mathf.Deg2Rad;
                float x = ringRadius * Mathf.Cos(lonAngle);
                float y = ringRadius * Mathf.Sin(lonAngle);
                Vector3 localPos = new Vector3(x, y, forward);
                Vector3 worldPos = center + (right * localPos.x + up * localPos.y + direction * localPos.z);
                verts.Add(worldPos);
                norms.Add((worldPos - center).normalized);
            }
        }

        for (int i = 0; i < rings; i++)
        for (int j = 0; j < segments; j++)
        {
            // Each ring row holds segments + 1 vertices, so that is the stride between rows.
            int a = startIdx + i * (segments + 1) + j;
            int b = startIdx + i * (segments + 1) + j + 1;
            int c = startIdx + (i + 1) * (segments + 1) + j;
            int d = startIdx + (i + 1) * (segments + 1) + j + 1;
            tris.Add(a);
            tris.Add(b);
            tris.Add(c);
            tris.Add(b);
            tris.Add(d);
            tris.Add(c);
        }
    }
}
