/*
 * Draws a ribbon trail as a ring of drawElements quads in one mesh, driven by callers of
 * updateVerts. Each call reshapes the current quad from the last committed point to the given one.
 * If the point moved at all, it commits the quad and advances currentDrawId, wrapping so the
 * oldest quad is overwritten next. closeDraw and reset break the ribbon so the next point starts
 * afresh. The Finish coroutine narrows the tail with taperEnd until it meets the head, then
 * destroys the object.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjTongueTrail : MonoBehaviour
{
    public int drawElements;

    public float lazerWidth;

    public float maxdrawDistance;

    /// <summary>
    /// Index of the quad updateVerts writes; wraps to 0 at segments.Length.
    /// </summary>
    private int currentDrawId;

    /// <summary>
    /// Oldest quad, one past currentDrawId with wraparound; Finish and taperEnd start from it.
    /// </summary>
    private int lastDrawId;

    private MeshRenderer meshRenderer;

    private Mesh mesh;

    private MeshFilter meshFilter;

    protected Vector3 upVect;

    protected Vector3 xVect;

    protected Vector3 yVect;

    public SegmentDefinition[] segments;

    protected Vector3[] displayVertices;

    protected Vector2[] displayUV;

    protected int[] displaytriangles;

    protected Vector3[] normals;

    /// <summary>
    /// Until init sets this, updateVerts only initialises and draws nothing.
    /// </summary>
    private bool isInited;

    public Material material;

    /// <summary>
    /// Start point of the quad being drawn; it moves to the head on each commit.
    /// </summary>
    private Vector3 lastDrawLoc;

    private Vector3 lastXvect;

    /// <summary>
    /// Set by closeDraw so the next point begins a new quad rather than stretching from the old
    /// start.
    /// </summary>
    private bool resetLoc;

    private bool taper;

    protected float lifeTime;

    protected bool finished;

    /// <summary>
    /// Defaults for serialized fields: 30 quads, each 1 unit wide.
    /// </summary>
    public fjTongueTrail()
    {
        this.drawElements = 30;
        this.lazerWidth = 1f;
        this.maxdrawDistance = 2f;
        this.upVect = new Vector3(0f, 0f, 1f);
        this.xVect = new Vector3(1f, 0f, 0f);
        this.yVect = new Vector3(0f, 1f, 0f);
        this.taper = true;
    }

    /// <summary>
    /// The renderer and filter must exist before populateMesh assigns the material and mesh to
    /// them; the given point and side vector become the first quad's start edge.
    /// </summary>
    public virtual void init(Vector3 startLoc, Vector3 xvect)
    {
        if (this.gameObject.GetComponent("MeshRenderer") == null)
            this.meshRenderer = (MeshRenderer)this.gameObject.AddComponent("MeshRenderer");
        else
            this.meshRenderer = (MeshRenderer)this.gameObject.GetComponent("MeshRenderer");
        if (this.gameObject.GetComponent("MeshFilter") == null)
            this.meshFilter = (MeshFilter)this.gameObject.AddComponent("MeshFilter");
        else
            this.meshFilter = (MeshFilter)this.gameObject.GetComponent("MeshFilter");
        this.mesh = new Mesh();
        this.populateMesh();
        this.lastDrawLoc = startLoc;
        this.lastXvect = xvect;
        this.isInited = true;
    }

    /// <summary>
    /// Example with the default 30: 120 vertices, all at the origin until drawn, and 180 triangle
    /// indices. Every quad gets +y normals, white colours and the same UV corners.
    /// </summary>
    public virtual void populateMesh()
    {
        int count = this.drawElements;
        int vertexCount = count * 4;
        this.displayVertices = new Vector3[vertexCount];
        int vertexIndex = 0;
        int triangleIndex = 0;
        this.displayUV = new Vector2[vertexCount];
        int triangleCount = count * 2 * 3;
        int[] triangles = new int[triangleCount];
        this.normals = new Vector3[vertexCount];
        this.segments = new SegmentDefinition[count];
        TrackQuad trackQuad = new TrackQuad();
        trackQuad.updateQuadFromUV((object)0, (object)0, (object)1, (object)1);
        for (int i = 0; i < count; i++)
        {
            this.segments[i] = new SegmentDefinition();
            int idA = vertexIndex;
            int idB = vertexIndex + 1;
            int idC = vertexIndex + 2;
            int idD = vertexIndex + 3;
            Vector3 normal = new Vector3(0f, 1f, 0f);
            this.normals[vertexIndex] = normal;
            this.normals[vertexIndex + 1] = normal;
            this.normals[vertexIndex + 2] = normal;
            this.normals[vertexIndex + 3] = normal;
            this.segments[i].A = idA;
            this.segments[i].B = idB;
            this.segments[i].C = idC;
            this.segments[i].D = idD;
            this.segments[i].normalids = new int[4];
            this.segments[i].normalids[0] = vertexIndex;
            this.segments[i].normalids[1] = vertexIndex + 1;
            this.segments[i].normalids[2] = vertexIndex + 2;
            this.segments[i].normalids[3] = vertexIndex + 3;
            vertexIndex += 4;
            // Triangles (B, A, D) and (D, A, C) share the A–D diagonal; A and B are the quad's end
            // edge, C and D its start edge.
            triangles[triangleIndex] = idB;
            triangleIndex++;
            triangles[triangleIndex] = idA;
            triangleIndex++;
            triangles[triangleIndex] = idD;
            triangleIndex++;
            triangles[triangleIndex] = idD;
            triangleIndex++;
            triangles[triangleIndex] = idA;
            triangleIndex++;
            triangles[triangleIndex] = idC;
            triangleIndex++;
            this.displayUV[idA] = trackQuad.A;
            this.displayUV[idB] = trackQuad.B;
            this.displayUV[idC] = trackQuad.C;
            this.displayUV[idD] = trackQuad.D;
        }
        Color[] colors = new Color[vertexCount];
        for (int j = 0; j < vertexCount; j++)
        {
            colors[j] = Color.white;
        }
        if (this.mesh == null)
            this.mesh = new Mesh();
        this.mesh.Clear();
        this.mesh.vertices = this.displayVertices;
        this.mesh.uv = this.displayUV;
        this.mesh.triangles = triangles;
        this.mesh.normals = this.normals;
        this.mesh.colors = colors;
        this.mesh.RecalculateBounds();
        if (this.material != null)
        {
            this.meshRenderer.material = this.material;
        }
        this.meshFilter.mesh = this.mesh;
        // The tail starts at the last quad; updateVerts later keeps it one past currentDrawId.
        this.lastDrawId = Extensions.get_length((Array)this.segments) - 1;
    }

    /// <summary>
    /// Leaves the current quad as drawn by moving past it, and sets resetLoc so the next point
    /// starts its own quad. Repeated calls before updateVerts change nothing.
    /// </summary>
    public virtual void closeDraw()
    {
        if (!this.resetLoc)
        {
            this.currentDrawId++;
            if (this.currentDrawId >= Extensions.get_length((Array)this.segments))
                this.currentDrawId = 0;
            this.resetLoc = true;
        }
    }

    /// <summary>
    /// Every 0.05 s this narrows six quads from lastDrawId and moves lastDrawId one step towards
    /// the head. With 30 quads it meets currentDrawId on the 29th pass, about 1.4 s in, and the
    /// object is destroyed 0.1 s later.
    /// </summary>
    public virtual System.Collections.IEnumerator Finish()
    {
        this.lifeTime = 0;
        this.lastDrawId = this.currentDrawId + 1;
        if (this.lastDrawId >= Extensions.get_length((Array)this.segments))
            this.lastDrawId = 0;

        while (true)
        {
            this.taperEnd();
            this.mesh.vertices = this.displayVertices;
            this.lastDrawId = this.lastDrawId + 1;
            if (this.lastDrawId >= Extensions.get_length((Array)this.segments))
                this.lastDrawId = 0;
            if (this.lastDrawId == this.currentDrawId)
            {
                this.finished = true;
                UnityEngine.Object.Destroy(this.gameObject, 0.1f);
            }
            yield return new WaitForSeconds(0.05f);
        }
    }

    /// <summary>
    /// Drawing restarts at quad 0 with resetLoc set; earlier quads stay in the mesh until
    /// overwritten.
    /// </summary>
    public virtual void reset()
    {
        this.closeDraw();
        this.currentDrawId = 0;
        this.lastDrawId = 0;
    }

    /// <summary>
    /// meshRenderer is assigned only in init, so this needs init to have run.
    /// </summary>
    public virtual void hide()
    {
        this.meshRenderer.enabled = false;
    }

    /// <summary>
    /// A call before init only initialises at loc. Later calls place the current quad's ends half
    /// of lazerWidth either side of lastDrawLoc and loc, along lastXvect and xvect, then push the
    /// vertices and bounds to the mesh.
    /// </summary>
    public virtual void updateVerts(Vector3 loc, Vector3 xvect)
    {
        if (this.isInited)
        {
            this.meshRenderer.enabled = true;
            SegmentDefinition segmentDefinition = this.segments[this.currentDrawId];
            if (this.resetLoc)
            {
                this.lastXvect = xvect;
                this.lastDrawLoc = loc;
                this.resetLoc = false;
            }
            // Both Vector4 casts have w = 0, so this is the plain 3D distance.
            float distance = Vector4.Distance((Vector4)loc, (Vector4)this.lastDrawLoc);
            segmentDefinition.startCenter = this.lastDrawLoc;
            segmentDefinition.endCenter = loc;
            segmentDefinition.startSide = this.lastXvect * this.lazerWidth / 2f;
            segmentDefinition.endSide = xvect * this.lazerWidth / 2f;
            this.displayVertices[segmentDefinition.C] = segmentDefinition.startCenter + segmentDefinition.startSide;
            this.displayVertices[segmentDefinition.D] = segmentDefinition.startCenter - segmentDefinition.startSide;
            this.displayVertices[segmentDefinition.A] = segmentDefinition.endCenter + segmentDefinition.endSide;
            this.displayVertices[segmentDefinition.B] = segmentDefinition.endCenter - segmentDefinition.endSide;
            // Any movement commits, so a moving head gets one quad per call, and a call at the
            // same point only reshapes the current quad. Example: 40 moving calls on 30 quads wrap
            // once and overwrite the ten oldest.
            if (distance > 0)
            {
                this.lastXvect = xvect;
                this.lastDrawLoc = loc;
                this.currentDrawId++;
                if (this.currentDrawId >= Extensions.get_length((Array)this.segments))
                    this.currentDrawId = 0;
                // The quad after the head is the oldest, and it is overwritten next.
                this.lastDrawId = this.currentDrawId + 1;
                if (this.lastDrawId >= Extensions.get_length((Array)this.segments))
                    this.lastDrawId = 0;
            }
            this.mesh.vertices = this.displayVertices;
            this.mesh.RecalculateBounds();
        }
        else
            this.init(loc, xvect);
    }

    /// <summary>
    /// Rescales six quads from lastDrawId, wrapping, with widths in fifths: the first is collapsed
    /// to its centre line, then 0 to 0.2, 0.2 to 0.4, up to 0.8 to 1. Only displayVertices changes,
    /// so the caller pushes them to the mesh.
    /// </summary>
    public virtual void taperEnd()
    {
        int segmentId = this.lastDrawId;
        int steps = 5;
        for (int i = 0; i <= steps; i++)
        {
            SegmentDefinition segmentDefinition = this.segments[segmentId];
            int previousStep = i - 1 >= 0 ? i - 1 : 0;
            float startScale = (float)previousStep / steps;
            float endScale = (float)i / steps;
            this.displayVertices[segmentDefinition.C] = segmentDefinition.startCenter + segmentDefinition.startSide * startScale;
            this.displayVertices[segmentDefinition.D] = segmentDefinition.startCenter - segmentDefinition.startSide * startScale;
            this.displayVertices[segmentDefinition.A] = segmentDefinition.endCenter + segmentDefinition.endSide * endScale;
            this.displayVertices[segmentDefinition.B] = segmentDefinition.endCenter - segmentDefinition.endSide * endScale;
            segmentId++;
            if (segmentId >= Extensions.get_length((Array)this.segments))
                segmentId = 0;
        }
    }
}
