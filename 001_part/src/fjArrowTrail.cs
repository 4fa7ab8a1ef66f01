/*
 * Draws a ribbon trail as a ring of quads in one mesh that follows a target object. populateMesh
 * builds drawElements separate four-vertex quads. updateVerts stretches the current quad from the
 * last committed point to the new head point, and once the head has moved maxdrawDistance it
 * commits that quad and moves round the ring, so the oldest quad is overwritten next. LaunchTrail
 * feeds updateVerts every frame from the target's pose and shrinks maxdrawDistance. After tidyUp
 * or loss of the target it pulls the ring onto the last point and destroys the object.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class fjArrowTrail : MonoBehaviour
{
    public int drawElements;

    public float lazerWidth;

    public float maxdrawDistance;

    /// <summary>
    /// True while the LaunchTrail loop runs; StartTrail(target) will not start a second loop while
    /// it is set.
    /// </summary>
    protected bool inFlight;

    /// <summary>
    /// Index of the segment updateVerts writes; wraps to 0 at segments.Length.
    /// </summary>
    private int currentDrawId;

    /// <summary>
    /// Oldest segment, kept one past currentDrawId with wraparound; taperEnd starts narrowing here.
    /// </summary>
    private int lastDrawId;

    private MeshRenderer meshRenderer;

    private Mesh mesh;

    private MeshFilter meshFilter;

    protected Vector3 upVect;

    protected Vector3 xVect;

    protected Vector3 yVect;

    /// <summary>
    /// Ring of quads; each entry holds its four vertex indices and the centres and side vectors
    /// last written by updateVerts.
    /// </summary>
    public SegmentDefinition[] segments;

    protected Vector3[] displayVertices;

    protected Vector2[] displayUV;

    protected int[] displaytriangles;

    protected Vector3[] normals;

    /// <summary>
    /// Set by init; until then updateVerts only initialises and draws nothing.
    /// </summary>
    private bool isInited;

    public Material material;

    /// <summary>
    /// Start point of the quad being drawn, in this object's local space; it moves to the head each
    /// time a quad is committed.
    /// </summary>
    private Vector3 lastDrawLoc;

    /// <summary>
    /// Side direction at lastDrawLoc, so each new quad's start edge matches the previous quad's end
    /// edge.
    /// </summary>
    private Vector3 lastXvect;

    /// <summary>
    /// Set by closeDraw so the next updateVerts starts a fresh quad at its own point instead of
    /// stretching from the old one.
    /// </summary>
    private bool resetLoc;

    private bool taper;

    /// <summary>
    /// Target position in local space from the last frame the target was alive; the collapse phase
    /// keeps drawing at this point.
    /// </summary>
    private Vector3 lastLoc;

    /// <summary>
    /// Counts ring wraps that happen while maxdrawDistance is 0; the collapse phase of LaunchTrail
    /// ends once it is above 0.
    /// </summary>
    private int loops;

    private bool targetFinished;

    protected float lifeTime;

    protected bool finished;

    /// <summary>
    /// Defaults for serialized fields: ten quads, each 0.1 units wide, with a quad committed every
    /// 1 unit of travel until LaunchTrail shrinks that distance.
    /// </summary>
    public fjArrowTrail()
    {
        this.drawElements = 10;
        this.lazerWidth = 0.1f;
        this.maxdrawDistance = 1f;
        this.upVect = new Vector3(0f, 0f, 1f);
        this.xVect = new Vector3(1f, 0f, 0f);
        this.yVect = new Vector3(0f, 1f, 0f);
        this.taper = true;
        this.lastLoc = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Fetches or adds the renderer and filter before populateMesh, because populateMesh assigns
    /// the material and mesh to them. The start point and side vector become the first quad's start
    /// edge.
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
        this.hide();
    }

    /// <summary>
    /// Zeroing loops here makes LaunchTrail wait for the next wrap of currentDrawId after collapse
    /// begins, rather than end at once on a wrap counted earlier.
    /// </summary>
    public virtual void tidyUp()
    {
        this.loops = 0;
        this.targetFinished = true;
    }

    /// <summary>
    /// Only this overload checks inFlight; the parameterless StartTrail and LaunchTrail start
    /// another loop regardless.
    /// </summary>
    public virtual void StartTrail(GameObject target)
    {
        if (this.inFlight)
            return;
        this.StartCoroutine(this.LaunchTrail(target));
    }

    public virtual void StartTrail()
    {
        this.LaunchTrail();
    }

    /// <summary>
    /// Uses this object as its own target, so every head point converts to the local origin.
    /// </summary>
    public virtual void LaunchTrail()
    {
        this.StartCoroutine(this.LaunchTrail(this.gameObject));
    }

    public virtual System.Collections.IEnumerator LaunchTrail(GameObject target)
    {
        // After this alignment the target starts at the local origin, and every later head point
        // is measured relative to this transform.
        this.transform.position = target.transform.position;
        this.transform.rotation = target.transform.rotation;

        if (!this.isInited)
            this.init(new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f));
        
        // init ends by hiding the renderer, so it must be enabled after any init call here.
        this.meshRenderer.enabled = true;
        this.inFlight = true;

        while (this.inFlight)
        {
            // Collapse phase: with maxdrawDistance pinned to 0, each frame's updateVerts commits a
            // quad at lastLoc, pulling the ring's quads onto one point one frame at a time.
            if (target == null || this.targetFinished || this.maxdrawDistance <= 0)
            {
                this.maxdrawDistance = 0;
                this.updateVerts(this.lastLoc, Vector3.right);
                if (this.loops > 0)
                    this.inFlight = false;
            }
            else
            {
                // Worked example from the default 1: 0.96^n first falls to 0.01 or below at n =
                // 113 frames, after which the floor sets it to 0 and every frame commits its own
                // quad.
                this.maxdrawDistance *= 0.96f;

                if (this.maxdrawDistance <= 0.01f)
                    this.maxdrawDistance = 0;
                // Position and right axis are converted to local space because the mesh vertices
                // are local to this object.
                this.lastLoc = this.transform.InverseTransformPoint(target.transform.position);

                // Update head location and direction
                this.updateVerts(this.lastLoc, this.transform.InverseTransformDirection(target.transform.right));
            }

            // The loop ends once the collapsed trail has gone round the ring, or when OnDisable
            // clears inFlight; the object is then destroyed one second later.
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForSeconds(1f);

        // Clean up
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// Clearing inFlight ends the LaunchTrail loop.
    /// </summary>
    public virtual void OnDisable()
    {
        this.inFlight = false;
    }

    /// <summary>
    /// Builds drawElements unconnected quads whose vertices all start at the origin, so nothing
    /// shows until updateVerts writes them. Example with the default 10: 40 vertices and 60
    /// triangle indices. Every quad gets +y normals, white colours and the same UV corners from a
    /// TrackQuad set with (0, 0, 1, 1).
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
        trackQuad.updateQuadFromUV(0, 0, 1, 1);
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
            // Triangles (B, A, D) and (D, A, C) share the A–D diagonal; A and B form the quad's
            // end edge, C and D its start edge.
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
        // The tail starts at the last quad until updateVerts sets it from currentDrawId.
        this.lastDrawId = Extensions.get_length((Array)this.segments) - 1;
    }

    /// <summary>
    /// Keeps the current quad as drawn by moving currentDrawId on, and sets resetLoc so the next
    /// point starts a new quad instead of bridging the gap. A second call before updateVerts does
    /// nothing.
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
    /// Every 0.05 s this narrows six quads from lastDrawId and moves lastDrawId one step, so the
    /// thin tail crawls towards the head. With 10 quads it reaches currentDrawId on the ninth pass,
    /// about 0.4 s in, and the object is destroyed 0.1 s later.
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
    /// Drawing restarts at segment 0 with resetLoc set; quads already written elsewhere stay
    /// visible until they are overwritten.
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
    /// Before init, a call only initialises at loc. After that it places the current quad's ends
    /// half of lazerWidth either side of lastDrawLoc and loc, along lastXvect and xvect, and pushes
    /// all vertices to the mesh.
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
            // Both Vector4 casts have w = 0, so this is the ordinary 3D distance.
            float distance = Vector4.Distance((Vector4)loc, (Vector4)this.lastDrawLoc);
            segmentDefinition.startCenter = this.lastDrawLoc;
            segmentDefinition.endCenter = loc;
            segmentDefinition.startSide = this.lastXvect * this.lazerWidth / 2f;
            segmentDefinition.endSide = xvect * this.lazerWidth / 2f;
            this.displayVertices[segmentDefinition.C] = segmentDefinition.startCenter + segmentDefinition.startSide;
            this.displayVertices[segmentDefinition.D] = segmentDefinition.startCenter - segmentDefinition.startSide;
            this.displayVertices[segmentDefinition.A] = segmentDefinition.endCenter + segmentDefinition.endSide;
            this.displayVertices[segmentDefinition.B] = segmentDefinition.endCenter - segmentDefinition.endSide;
            // Commit step. Example with maxdrawDistance 1 and a head moving 0.4 per frame:
            // distances 0.4 and 0.8 only reshape the current quad, and 1.2 commits it. At 0, every
            // call commits, even with no movement.
            if (distance >= this.maxdrawDistance)
            {
                this.lastXvect = xvect;
                this.lastDrawLoc = loc;
                this.currentDrawId++;
                if (this.currentDrawId >= Extensions.get_length((Array)this.segments))
                {
                    // Wraps are counted only once maxdrawDistance has reached 0, which is what
                    // ends the collapse in LaunchTrail.
                    if (this.maxdrawDistance <= 0)
                    {
                        this.loops++;
                    }
                    this.currentDrawId = 0;
                }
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
    /// Rescales six consecutive quads from lastDrawId, wrapping, with widths rising in fifths. The
    /// first has start and end scale 0, so it collapses to its centre line. The next runs 0 to 0.2,
    /// then 0.2 to 0.4, up to 0.8 to 1. It changes only displayVertices, so the caller assigns them
    /// to the mesh.
    /// </summary>
    public virtual void taperEnd()
    {
        int segmentId = this.lastDrawId;
        int steps = 5;
        for (int i = 0; i <= steps; i++)
        {
            SegmentDefinition segmentDefinition = this.segments[segmentId];
            int previousStep = i - 1 >= 0 ? i - 1 : 0;
            float startScale = (float)previousStep / (float)steps;
            float endScale = (float)i / (float)steps;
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
