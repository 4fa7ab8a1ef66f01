/*
 * Draws a ribbon as a fixed ring of drawElements quads in one mesh. updateVerts writes the head
 * quad, currentDrawId, from the last kept point to the new one, and moves on once the point has
 * moved. taperEnd then narrows six quads from the tail, lastDrawId, down to zero width. Finish and
 * PullIn walk the tail up to the head to fold the ribbon away.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One quad of the ribbon. A to D index its vertices in the mesh arrays, and the centers and
/// half-width side vectors let taperEnd rebuild it at any width.
/// </summary>
[System.Serializable]
public class SegmentDefinition
{
	public int[] normalids;
	public int A;
	public int B = 1;
	public int C = 2;
	public int D = 3;
	
	public Vector3 startCenter = new Vector3(0,0,0);
	public Vector3 endCenter = new Vector3(0,0,0);
	public Vector3 startSide = new Vector3(0,0,0);
	public Vector3 endSide = new Vector3(0,0,0);
}

[System.Serializable]
public class fjLazerTrail : MonoBehaviour
{
	public int drawElements=30;
	
	public float lazerWidth=1;
	
	public float maxdrawDistance=2;

	/// <summary>
	/// Head slot that updateVerts rewrites each frame until the point moves.
	/// </summary>
	private int currentDrawId;
	
	/// <summary>
	/// Oldest slot, where taperEnd starts; updateVerts keeps it one past the head, wrapping to 0.
	/// </summary>
	private int lastDrawId;
	
	private MeshRenderer meshRenderer;
	
	private Mesh mesh;

	private MeshFilter meshFilter;
	
	protected Vector3 upVect = new Vector3(0,0,1);
	
	protected Vector3 xVect = new Vector3(1,0,0);
	
	protected Vector3 yVect = new Vector3(0,1,0);

	public SegmentDefinition[] segments;
	
	protected Vector3[] displayVertices;

	protected Vector2[] displayUV;
	
	protected int[] displaytriangles;	

	protected Vector3[] normals;


	private bool isInited;

	public Material material;

	public Material[] displayMaterials;

	private Vector3 lastDrawLoc;

	private Vector3 lastXvect;
	
	private bool resetLoc;
	
	private bool taper = true;

	protected float lifeTime;

	protected bool finished;

	protected bool folding;
	
	
	/// <summary>
	/// Adds a renderer and filter if missing and builds the mesh, so the first quad starts at
	/// startLoc with side vector xvect.
	/// </summary>
	public void init( Vector3 startLoc,Vector3 xvect )
	{
		if (gameObject.GetComponent("MeshRenderer") == null)
			meshRenderer = gameObject.AddComponent("MeshRenderer") as MeshRenderer;
		else
			meshRenderer = gameObject.GetComponent("MeshRenderer") as MeshRenderer;
		
		if (gameObject.GetComponent("MeshFilter") == null)
			meshFilter = gameObject.AddComponent("MeshFilter") as MeshFilter;
		else
			meshFilter = gameObject.GetComponent("MeshFilter") as MeshFilter;

		mesh = new Mesh();
		
		populateMesh();
		
		lastDrawLoc = startLoc;
		lastXvect = xvect;
		
		isInited=true;
	}

	
	public void setMaterialId( int id ) {
		
		// Ids at or past the array length are ignored, keeping the current material.
		if (id < displayMaterials.Length)
			meshRenderer.material	= displayMaterials[id]; 
	}
	
	public void populateMesh() {


		// Setup mesh

		int elements			= drawElements;
		// With drawElements 30 this gives 120 vertices and 180 triangle indices; every vertex
		// starts at zero, so nothing shows until updateVerts places it.
		int vertexCount			= elements * 4;
		int elementIndex		= 0;
		Vector3 tempVector		= new Vector3(0,0,0);
		
		displayVertices	= new Vector3[vertexCount]; 
		
		int vertexIndex = 0;
		int triangleIndex = 0;
		
		displayUV	= new Vector2[vertexCount];
		
		int triangleIndexes	= elements*2*3;
		
		int[] triangles = new int[triangleIndexes];
		
		normals				= new Vector3[vertexCount];

		// Setup elements
		
		segments	= new SegmentDefinition[elements];

		TrackQuad quad2		= new TrackQuad();
		
		float distanceFromStart = .25f;
		
		int i = 0;

		while ( i < elements ) {
			
			quad2.updateQuadFromUV( 0,0,1,1);
			
			segments[ i ] = new SegmentDefinition();
			
			// Vertices

			int A = vertexIndex;
			int B = vertexIndex+1;
			int C = vertexIndex+2;
			int D = vertexIndex+3;
			
			Vector3 nrm  = new Vector3(0,1,0);
			normals[vertexIndex]   = nrm;
			
			normals[vertexIndex+1] = nrm;
			normals[vertexIndex+2] = nrm;
			normals[vertexIndex+3] = nrm;
				
			// Segment description
			
			segments[ i ].A = A;
			segments[ i ].B = B;
			segments[ i ].C = C;
			segments[ i ].D = D;
			
			segments[ i ].normalids = new int[4];
			
			segments[ i ].normalids[0] = vertexIndex;
			segments[ i ].normalids[1] = vertexIndex+1;
			segments[ i ].normalids[2] = vertexIndex+2;
			segments[ i ].normalids[3] = vertexIndex+3;
			
			
			vertexIndex+= 4;
				
				// Triangles B-A-D and D-A-C share the A-D diagonal; A and B form the quad's end
				// edge, C and D its start edge.
				triangles[triangleIndex]=B;	
				triangleIndex++;
					triangles[triangleIndex]= A;
					triangleIndex++;
						triangles[triangleIndex]=D;
						triangleIndex++;
						triangles[triangleIndex]=D;
						triangleIndex++;
					triangles[triangleIndex]= A;
					triangleIndex++;
				triangles[triangleIndex]=C;
				triangleIndex++;

				displayUV[A]	= quad2.A; 
				displayUV[B]	= quad2.B; 
				displayUV[ C ]	= quad2.C; 
				displayUV[ D ]	= quad2.D;

			i++;
		}
		
		Color[] tColors;
		
		tColors = new Color[vertexCount];
	
		i = 0;

		while ( i < vertexCount ) {
			tColors[i]	= Color.white;
			i++;
		}
	
		if ( mesh == null ) {
			mesh = new Mesh();
		}
		
		mesh.Clear();
		
		mesh.vertices 	= displayVertices;
		
		mesh.uv = displayUV;
									
		mesh.triangles 	= triangles;

		mesh.normals = normals;
		
		mesh.colors	=	tColors;
		
		mesh.RecalculateBounds();
		
		if (material	!=	null) {
			meshRenderer.material	= material;
		}
		
		meshFilter.mesh	 	= mesh;
		
		lastDrawId = segments.Length-1;
	}

	/// <summary>
	/// Skips the head slot and sets resetLoc, so the next point starts a new quad; the guard allows
	/// one skip per updateVerts.
	/// </summary>
	public void closeDraw ()
	{
		if ( !resetLoc ) {
			currentDrawId++;
			
			if ( currentDrawId >= segments.Length ) {
				currentDrawId	= 0;
			}
			
			resetLoc = true;
		}

	}

	public IEnumerator Finish() {
		
		lifeTime	= 0.0f;

		float beginDraw	= Time.time;
		
		lastDrawId=currentDrawId + 1;
		
		if (lastDrawId>=segments.Length)
			lastDrawId = 0;
		
		// Every 0.05 seconds the tail moves one slot, and slots it passes keep zero width;
		// reaching the head destroys the object, which ends this loop.
		while (true) {
			
			taperEnd();
			
			mesh.vertices	= displayVertices;
			
			lastDrawId++;
			
			if (lastDrawId>=segments.Length)
				lastDrawId = 0;
			
			
			if (lastDrawId==currentDrawId) {
				finished = true;
				Destroy(gameObject,0.1f);
			}
			
			yield return new WaitForSeconds(0.05f);
		}
	}
	

	public void reset ()
	{	
		// The zeroing overwrites closeDraw's slot bump; what stays is resetLoc, so the next point
		// starts a fresh quad at slot 0.
		closeDraw();
		currentDrawId = 0;
		lastDrawId    = 0;
	}
	
	public void hide()
	{
		meshRenderer.enabled=false;
	}
	
	/// <summary>
	/// Only the first call sets folding. Each frame the taper moves on from the tail by one
	/// segment and the segment it leaves is collapsed, until the head segment is collapsed too.
	/// </summary>
	public IEnumerator PullIn()
	{
		if (folding) yield break;
		
		folding = true;
		
		while (folding)
		{
			taperEnd();
			
			// Clearing the sides keeps this slot flat when a later taperEnd window, wrapping past
			// the head, reaches it again.
			segments[lastDrawId].startSide = Vector3.zero;
			segments[lastDrawId].endSide = Vector3.zero;
			
			if (lastDrawId==currentDrawId)
				folding = false;
			
			lastDrawId++;
			
			if (lastDrawId>=segments.Length)
				lastDrawId = 0;
			
			mesh.vertices = displayVertices;
			
			yield return null;
		}
				
		mesh.vertices = displayVertices;
		mesh.RecalculateBounds();
	}

	

	public void updateVerts(Vector3 loc,Vector3 xvect) 
	{
		
		if (isInited)
		{
			meshRenderer.enabled = true;
					
					SegmentDefinition draw_segment = segments[currentDrawId];
					
					if ( resetLoc ) {
						lastXvect = xvect;
						
						lastDrawLoc = loc;
						
						resetLoc = false;
					}
					
					float distance = Vector4.Distance( loc, lastDrawLoc );
						
						draw_segment.startCenter		= lastDrawLoc;
						// set end
						draw_segment.endCenter			= loc;
						
						// With lazerWidth 5, each edge sits 2.5 units along the side vector from
						// the center.
						draw_segment.startSide			= lastXvect * lazerWidth / 2;
						draw_segment.endSide			= xvect			 * lazerWidth / 2;

						// Develop the quad.. based on the two points away from us (endside) and one towards the center (start side)
						
						displayVertices[draw_segment.C] = draw_segment.startCenter + draw_segment.startSide;
						displayVertices[draw_segment.D] = draw_segment.startCenter - draw_segment.startSide;
						
						displayVertices[draw_segment.A] = draw_segment.endCenter + draw_segment.endSide;
						displayVertices[draw_segment.B] = draw_segment.endCenter - draw_segment.endSide;

						// Without movement the slot is redrawn in place; once the point moves, the
						// quad is kept and the head and tail both step on.
						if (distance > 0)
						{
							lastXvect = xvect;
							lastDrawLoc = loc;
							
							currentDrawId++;
														
							if ( currentDrawId >= segments.Length ) {
								currentDrawId	= 0;
							}
							
							lastDrawId=currentDrawId+1;
							
							if (lastDrawId>=segments.Length)
								lastDrawId = 0;
							
							taperEnd();
						}
					
					mesh.vertices = displayVertices;
					mesh.RecalculateBounds();
		}
		else {
			// The first call only builds the mesh; drawing begins with the next call.
			init(loc,xvect);
		}
	}

	/// <summary>
	/// Start factor max(0,e-1)/5 and end factor e/5 give slot 0 zero width, slot 1 zero to 0.2 and
	/// slot 5 0.8 to 1, each start matching the previous end.
	/// </summary>
	public void taperEnd ()
	{
		int currentTaper = lastDrawId;
			
			int taperSteps = 5;
			
			for (int e=0;e <= taperSteps;e++)
			{
				SegmentDefinition thisSegment = segments[currentTaper];
				float Factor	= Mathf.Max(0,e-1) * 1.0f/(taperSteps * 1.0f);
				float Factor2 = e * 1.0f/(taperSteps * 1.0f);

				displayVertices[thisSegment.C] = thisSegment.startCenter+thisSegment.startSide*Factor;

				displayVertices[thisSegment.D] = thisSegment.startCenter - thisSegment.startSide * Factor;
				
				displayVertices[thisSegment.A] = thisSegment.endCenter+thisSegment.endSide*Factor2;

				displayVertices[thisSegment.B] = thisSegment.endCenter - thisSegment.endSide * Factor2;
				
				currentTaper ++;
				
				if ( currentTaper >= segments.Length ) {
					currentTaper	= 0;
				}
			}
	}

}
