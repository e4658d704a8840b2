/*
 * Turns a box-shaped body into a breakable slab whose outline is a four-cornered quad in local XY,
 * extruded along Z. Awake caches components, gives the object a mesh from
 * DestructionManager.CreateDefaultMesh and, when width and height are set, builds a centred
 * rectangle. A hit picks the nearest edge, lays cutting lines around the hit point and clips
 * regions of the quad with GetRestrictedBounds. Each surviving region becomes a cube from
 * DestructionManager.CreateCube, placed relative to this transform, while this object takes the
 * last region or goes to RecycleCube. Pieces left with no anchor flag become dynamic and are
 * pushed away.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(MeshFilter))]

public class DestructibleCube : LevelSaveable {

	/// <summary>
	/// Bit flags combined in _anchor; for example 5 means anchored at top and left, and 0 means
	/// free.
	/// </summary>
	protected const int ANCHORTOP = 1;
	protected const int ANCHORBOTTOM = 2;
	protected const int ANCHORLEFT = 4;
	protected const int ANCHORRIGHT = 8;

	/// <summary>
	/// Keys under which SetData reads and GetSaveData writes the size.
	/// </summary>
	private const string idWidth = "width";
	private const string idHeight = "height";

	/// <summary>
	/// Full size of the rectangle that Initialize() builds; the corners land at plus and minus half
	/// of each, so width 4 and height 2 give corners at (±2, ±1).
	/// </summary>
	public float width;
	public float height;

	/// <summary>
	/// Corners of the current outline in this object's local XY. Initialize stores them and
	/// ReshapeMesh then shifts them so their average is the origin, which is why Impact converts
	/// the hit point to local space before cutting. GetRestrictedBounds clips against these fields
	/// directly.
	/// </summary>
	protected Vector2 topLeft = new Vector2();
	protected Vector2 topRight = new Vector2();
	protected Vector2 bottomLeft = new Vector2();
	protected Vector2 bottomRight = new Vector2();
	/// <summary>
	/// Z thickness of the mesh, split evenly either side of z = 0; pieces cut off by the Impact
	/// methods inherit it.
	/// </summary>
	protected float depth;

	/// <summary>
	/// Cached in Awake; every method below assumes Awake has already run.
	/// </summary>
	protected Transform myTransform;
	protected Rigidbody myRigidbody;
	protected MeshCollider myCollider;
	protected MeshFilter myFilter;
	protected MeshRenderer myRenderer;
	
	/// <summary>
	/// Edited in place by ReshapeMesh and shared by both the filter and the collider.
	/// </summary>
	protected Mesh myMesh;

	/// <summary>
	/// Serialized so an anchor set in the scene survives loading, but hidden from the inspector; in
	/// this class only Initialize changes it at runtime.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	protected int _anchor;
	public int anchor { get { return _anchor; } }

	/// <summary>
	/// Wraps this cube and is made once in Awake, so a LinkedList can link and unlink the cube
	/// through it without needing a new node each time.
	/// </summary>
	private System.Collections.Generic.LinkedListNode<DestructibleCube> _managerNode;
	public System.Collections.Generic.LinkedListNode<DestructibleCube> managerNode { get { return _managerNode; } }

	/// <summary>
	/// Each test masks a single bit, so other bits never affect it; with _anchor 6, anchoredBottom
	/// and anchoredLeft are true and the other two false.
	/// </summary>
	public bool anchoredTop { get { return (_anchor & ANCHORTOP) == ANCHORTOP; } }
	public bool anchoredBottom { get { return (_anchor & ANCHORBOTTOM) == ANCHORBOTTOM; } }
	public bool anchoredLeft { get { return (_anchor & ANCHORLEFT) == ANCHORLEFT; } }
	public bool anchoredRight { get { return (_anchor & ANCHORRIGHT) == ANCHORRIGHT; } }

	void Awake () {
		myTransform = transform;
		myRigidbody = rigidbody;
		myCollider = collider as MeshCollider;
		myFilter = GetComponent<MeshFilter>();
		myRenderer = renderer as MeshRenderer;
		
		myMesh = DestructionManager.CreateDefaultMesh();
		
		// The filter and the collider share one mesh, and the collider stays convex as a
		// non-kinematic Rigidbody requires.
		myFilter.sharedMesh = myMesh;
		myCollider.sharedMesh = myMesh;
		myCollider.convex = true;
		
		// Movement stays in the XY plane and rotation only about Z, so the 2D clipping done in
		// local XY stays valid as the body moves.
		myRigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		
		_managerNode = new LinkedListNode<DestructibleCube>(this);

		// With either size zero the cube keeps the default mesh until the eight-argument
		// Initialize is called, as the Impact methods do right after CreateCube.
		if(width != 0 && height != 0) Initialize();
	}

	void OnCollisionEnter(Collision c) {
		// Only colliders on layer 10 break the cube; any other contact is ignored.
		if(c.collider.gameObject.layer != 10) return;

		// The first contact supplies both the hit point and the push direction; the hitting object
		// is destroyed only after the cut has run.
		float rad = 1.1f;
		Vector3 dir = c.contacts[0].normal;
		this.Impact(c.contacts[0].point, rad, dir);
		Destroy(c.gameObject);
	}

	/// <summary>
	/// Restores base data first, then the size; Initialize is not rerun here, so a new size shows
	/// only after a later Initialize call.
	/// </summary>
	public override void SetData(Dictionary<string, object> h) {
		base.SetData(h);
		width = GetFloat(h, idWidth);
		height = GetFloat(h, idHeight);
	}
	
	/// <summary>
	/// Dictionary.Add throws if the base data already holds a width or height key.
	/// </summary>
	public override Dictionary<string, object> GetSaveData() {
		Dictionary<string, object> r = base.GetSaveData();
		r.Add(idWidth, width);
		r.Add(idHeight, height);
		return r;
	}

	/// <summary>
	/// Builds a rectangle centred on the local origin from width and height and keeps the current
	/// anchor. Depth is reset to 2 here; with _anchor 0 the overload then lowers it to 1.7.
	/// </summary>
	public void Initialize() {
		float w = width*0.5f;
		float h = height*0.5f;
		Vector2 max = new Vector2(w, h);
		Vector2 min = new Vector2(-w, -h);
		
		depth = 2;
		
		Initialize( new Vector2(min.x, max.y),
		           new Vector2(max.x, max.y),
		           new Vector2(min.x, min.y),
		           new Vector2(max.x, min.y),
		           depth,
		           myRenderer.sharedMaterial,
	           	   _anchor
		);
	}
	
	/// <summary>
	/// Sets this cube's outline and role. Corners come in the creator's local space; ReshapeMesh
	/// recentres them, and the returned offset, passed through creator.TransformPoint, moves this
	/// object so the piece stays where it was cut from. Without a creator the position is left as
	/// is, which matches only when the corners are already centred. Anchor 0 makes the body
	/// dynamic, any other value kinematic.
	/// </summary>
	public void Initialize( Vector2 tL, Vector2 tR, Vector2 bL, Vector2 bR, float d, Material mat, int anchor, Transform creator = null ) {
		topLeft = tL;
		topRight = tR;
		bottomLeft = bL;
		bottomRight = bR;
		depth = d;
		
		// Free pieces are thinned by 0.3 but never below 0.5: depth 2 gives 1.7, depth 0.7 gives
		// 0.5.
		if(anchor == 0) {
			depth = Mathf.Max(depth-0.3f, 0.5f);
		}
		
		// Must come after the corners are stored, since it reads them and rewrites them relative
		// to their centre.
		Vector3 offset = ReshapeMesh();

		if(creator != null) {
			// TransformPoint is evaluated before the assignment, so passing this object's own
			// transform, as the Impact methods do for the remaining piece, still places it
			// correctly.
			myTransform.position = creator.TransformPoint(offset);
			myTransform.localRotation = creator.localRotation;
		}

		// Reassigned after the vertices change so the collider takes up the new shape.
		myCollider.sharedMesh = myMesh;
		// Set the material
		myRenderer.sharedMaterial = mat;
		myCollider.convex = true;
		
		gameObject.SetActive(true);

		_anchor = anchor;
		// Free and anchored pieces are put on different layers, 11 and 13.
		if(_anchor == 0) {
			myRigidbody.isKinematic = false;
			gameObject.layer = 11;
		} else {
			myRigidbody.isKinematic = true;
			gameObject.layer = 13;
		}
	}

	/// <summary>
	/// Picks the side the hit is closest to, using the mesh bounds in local space, and hands off to
	/// the matching cut. Ties favour the earlier test: top over bottom, bottom over left, left over
	/// right. Example: bounds x from -1 to 1 and y from -0.5 to 0.5, hit at local (0.8, 0): top
	/// 0.5, bottom 0.5 (not smaller), left 1.8, right 0.2, so Impact_Right runs.
	/// </summary>
	public void Impact( Vector3 impactPoint, float impactRadius, Vector3 impactDirection ) {
		Vector3 impactPointWorld = impactPoint;
		impactPoint = myTransform.InverseTransformPoint( impactPoint );

		int impactCase = 0;

		// Bounds come from RecalculateBounds in ReshapeMesh, so they include the randomly scaled
		// +Z corners and can differ slightly from the corner fields.
		float margin = myMesh.bounds.max.y-impactPoint.y;
		float dif = impactPoint.y - myMesh.bounds.min.y;
		if(dif<margin) {
			margin = dif;
			impactCase = 1;
		}
		dif = impactPoint.x - myMesh.bounds.min.x;
		if(dif<margin) {
			margin = dif;
			impactCase = 2;
		}
		dif = myMesh.bounds.max.x - impactPoint.x;
		// margin is not updated here because no later comparison reads it.
		if(dif<margin) {
			impactCase = 3;
		}

		switch(impactCase) {
		case 0:
			Impact_Top(impactPoint, impactPointWorld, impactRadius, impactDirection);
			break;
		case 1:
			Impact_Bottom(impactPoint, impactPointWorld, impactRadius, impactDirection);
			break;
		case 2:
			Impact_Left(impactPoint, impactPointWorld,  impactRadius, impactDirection);
			break;
		case 3:
			Impact_Right(impactPoint, impactPointWorld, impactRadius, impactDirection);
			break;
		}
	}

	/// <summary>
	/// Cuts the strip from the top edge down to l1, one radius below the hit, into four pieces: an
	/// outer left piece up to l2, an outer right piece from l3, and two inner pieces split by l4
	/// through the hit. Outer pieces keep only their own side's flag; inner pieces are always free.
	/// The part below l1 stays with this object and keeps the bottom, left and right flags,
	/// dropping top.
	/// </summary>
	private void Impact_Top( Vector3 impactPoint, Vector3 impactPointWorld, float impactRadius, Vector3 impactDirection) {
		MeshLimit l1 = new MeshLimit( impactPoint + Vector3.down * impactRadius, randomRight() );
		MeshLimit l2 = new MeshLimit( impactPoint + Vector3.left * impactRadius, randomUp() );
		MeshLimit l3 = new MeshLimit( impactPoint + Vector3.right * impactRadius, randomUp() );
		MeshLimit l4 = new MeshLimit( impactPoint, -randomUp() );

		// Lines along the four edges of the current outline, used wherever a region is bounded by
		// the outline itself.
		MeshLimit cutter1 = new MeshLimit( topLeft, topRight );
		MeshLimit cutter2 = new MeshLimit( bottomLeft, bottomRight );
		MeshLimit cutter3 = new MeshLimit( topLeft, bottomLeft );
		MeshLimit cutter4 = new MeshLimit( topRight, bottomRight );

		Vector2 tL;
		Vector2 tR;
		Vector2 bL;
		Vector2 bR;

		DestructibleCube dBlock;

		//line 1, left
		if (GetRestrictedBounds(cutter1, l1, cutter3, l2, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			// Only pieces left with no anchor flag get the impulse of 30 along impactDirection;
			// anchored ones are kinematic.
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}

		//line 1, right
		if (GetRestrictedBounds(cutter1, l1, l3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}

		//line 2, left
		if (GetRestrictedBounds(cutter1, l1, l2, l4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}

		//line 2, right
		if (GetRestrictedBounds(cutter1, l1, l4, l3, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}

		//mid, directly below line 1
		if (GetRestrictedBounds(l1, cutter2, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			int anchor = 0;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			// This object is reshaped last because Initialize rewrites the corner fields that
			// GetRestrictedBounds reads; doing it earlier would clip the later pieces against the
			// wrong outline.
			Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) myRigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		} else {
			// No area is left for this object, so it goes back to DestructionManager.
			DestructionManager.RecycleCube(this);
		}
	}

	/// <summary>
	/// Mirror of Impact_Top: l1 sits one radius above the hit, the strip runs from l1 down to the
	/// bottom edge, and the part above l1 stays with this object, keeping the top, left and right
	/// flags. Here l4 takes randomUp without negation.
	/// </summary>
	private void Impact_Bottom( Vector3 impactPoint, Vector3 impactPointWorld, float impactRadius, Vector3 impactDirection) {
		MeshLimit l1 = new MeshLimit( impactPoint + Vector3.up * impactRadius, randomRight() );
		MeshLimit l2 = new MeshLimit( impactPoint + Vector3.left * impactRadius, randomUp() );
		MeshLimit l3 = new MeshLimit( impactPoint + Vector3.right * impactRadius, randomUp() );
		MeshLimit l4 = new MeshLimit( impactPoint, randomUp() );
		
		MeshLimit cutter1 = new MeshLimit( topLeft, topRight );
		MeshLimit cutter2 = new MeshLimit( bottomLeft, bottomRight );
		MeshLimit cutter3 = new MeshLimit( topLeft, bottomLeft );
		MeshLimit cutter4 = new MeshLimit( topRight, bottomRight );
		
		Vector2 tL;
		Vector2 tR;
		Vector2 bL;
		Vector2 bR;

		DestructibleCube dBlock;
		
		//line 1, left
		if (GetRestrictedBounds(l1, cutter2, cutter3, l2, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 1, right
		if (GetRestrictedBounds(l1, cutter2, l3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, left
		if (GetRestrictedBounds(l1, cutter2, l2, l4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, right
		if (GetRestrictedBounds(l1, cutter2, l4, l3, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//mid, directly above line 1
		if (GetRestrictedBounds(cutter1, l1, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			// This object becomes the remaining piece.
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			// Again last, so the clips before it still see the original corners.
			Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) myRigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		} else {
			DestructionManager.RecycleCube(this);
		}
	}
	
	/// <summary>
	/// Cuts full-width strips above l1 and below l2, one radius above and below the hit; they keep
	/// the top or bottom flag. Between them, from the left edge to l3 one radius right of the hit,
	/// l4 through the hit splits two free pieces. The rest, right of l3 and between l1 and l2,
	/// stays with this object and takes the top, bottom and right flags.
	/// </summary>
	private void Impact_Left( Vector3 impactPoint, Vector3 impactPointWorld, float impactRadius, Vector3 impactDirection) {
		MeshLimit l1 = new MeshLimit( impactPoint + Vector3.up * impactRadius, randomRight() );
		MeshLimit l2 = new MeshLimit( impactPoint + Vector3.down * impactRadius, randomRight() );
		MeshLimit l3 = new MeshLimit( impactPoint + Vector3.right * impactRadius, randomUp() );
		MeshLimit l4 = new MeshLimit( impactPoint, randomRight() );
		
		MeshLimit cutter1 = new MeshLimit( topLeft, topRight );
		MeshLimit cutter2 = new MeshLimit( bottomLeft, bottomRight );
		MeshLimit cutter3 = new MeshLimit( topLeft, bottomLeft );
		MeshLimit cutter4 = new MeshLimit( topRight, bottomRight );
		
		Vector2 tL;
		Vector2 tR;
		Vector2 bL;
		Vector2 bR;

		DestructibleCube dBlock;
		
		//line 1, top
		if (GetRestrictedBounds(cutter1, l1, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 1, bottom
		if (GetRestrictedBounds(l2, cutter2, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, top
		if (GetRestrictedBounds(l1, l4, cutter3, l3, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, bottom
		if (GetRestrictedBounds(l4, l2, cutter3, l3, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//mid, right of line 2
		if (GetRestrictedBounds(l1, l2, l3, cutter4, out tL, out tR, out bL, out bR)) {
			// This object becomes the remaining piece.
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) myRigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		} else {
			DestructionManager.RecycleCube(this);
		}
	}

	/// <summary>
	/// Mirror of Impact_Left with l3 one radius left of the hit: the free pieces lie between l3 and
	/// the right edge, and this object keeps the part left of l3 with the top, bottom and left
	/// flags.
	/// </summary>
	private void Impact_Right( Vector3 impactPoint, Vector3 impactPointWorld, float impactRadius, Vector3 impactDirection) {
		MeshLimit l1 = new MeshLimit( impactPoint + Vector3.up * impactRadius, randomRight() );
		MeshLimit l2 = new MeshLimit( impactPoint + Vector3.down * impactRadius, randomRight() );
		MeshLimit l3 = new MeshLimit( impactPoint + Vector3.left * impactRadius, randomUp() );
		MeshLimit l4 = new MeshLimit( impactPoint, randomRight() );
		
		MeshLimit cutter1 = new MeshLimit( topLeft, topRight );
		MeshLimit cutter2 = new MeshLimit( bottomLeft, bottomRight );
		MeshLimit cutter3 = new MeshLimit( topLeft, bottomLeft );
		MeshLimit cutter4 = new MeshLimit( topRight, bottomRight );
		
		Vector2 tL;
		Vector2 tR;
		Vector2 bL;
		Vector2 bR;

		DestructibleCube dBlock;
		
		//line 1, top
		if (GetRestrictedBounds(cutter1, l1, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 1, bottom
		if (GetRestrictedBounds(l2, cutter2, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, top
		if (GetRestrictedBounds(l1, l4, l3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//line 2, bottom
		if (GetRestrictedBounds(l4, l2, l3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		}
		
		//mid, left of line 2
		if (GetRestrictedBounds(l1, l2, cutter3, l3, out tL, out tR, out bL, out bR)) {
			// This object becomes the remaining piece.
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			Initialize(tL, tR, bL, bR, depth, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) myRigidbody.AddForce(impactDirection*30.0f, ForceMode.Impulse );
		} else {
			DestructionManager.RecycleCube(this);
		}
	}

	/// <summary>
	/// Returns (r, 1, 0) with r drawn between 2.5 and 4, a vector leaning mostly along X; each call
	/// draws anew, so the cut lines vary from hit to hit.
	/// </summary>
	private Vector3 randomRight() {
		return new Vector3(Random.Range(2.5f, 4.0f), 1, 0);
	}

	/// <summary>
	/// Same as randomRight with the axes swapped, leaning mostly along Y.
	/// </summary>
	private Vector3 randomUp() {
		return new Vector3(1, Random.Range(2.5f, 4.0f), 0);
	}
	

	/// <summary>
	/// Cuts an axis-aligned grid around the hit: l3, l5 and l4 run across at one radius above,
	/// through and one radius below it; l2, l6 and l1 run up and down at half a radius left,
	/// through and half a radius right. Each of the two rows gives four pieces; outer ones keep the
	/// left or right flag, inner ones are free. The band above l3 becomes a new cube with top, left
	/// and right flags, and the band below l4 stays here. Every piece gets depth 1, so free ones
	/// end at 0.7.
	/// </summary>
	public void Impact_Expensive( Vector3 impactPoint, float impactRadius ) {
		Vector3 impactPointWorld = impactPoint;
		impactPoint = myTransform.InverseTransformPoint( impactPoint );

		MeshLimit l1 = new MeshLimit( impactPoint + Vector3.right * impactRadius * 0.5f, Vector3.up );
		MeshLimit l2 = new MeshLimit( impactPoint + Vector3.left * impactRadius * 0.5f, Vector3.up );
		MeshLimit l3 = new MeshLimit( impactPoint + Vector3.up * impactRadius, Vector3.right );
		MeshLimit l4 = new MeshLimit( impactPoint + Vector3.down * impactRadius, Vector3.right );
		MeshLimit l5 = new MeshLimit( impactPoint, Vector3.right );
		MeshLimit l6 = new MeshLimit( impactPoint, Vector3.up );

		MeshLimit cutter1 = new MeshLimit( topLeft, topRight );
		MeshLimit cutter2 = new MeshLimit( bottomLeft, bottomRight );
		MeshLimit cutter3 = new MeshLimit( topLeft, bottomLeft );
		MeshLimit cutter4 = new MeshLimit( topRight, bottomRight );

		Vector2 tL;
		Vector2 tR;
		Vector2 bL;
		Vector2 bR;

		DestructibleCube dBlock;

		//line 1, left
		if (GetRestrictedBounds(l3, l5, cutter3, l2, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			// Unanchored pieces get an explosion force of 1000 centred on the world hit point, the
			// one value this method keeps in world space.
			if(anchor == 0) dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}

		//line 1, right
		if (GetRestrictedBounds(l3, l5, l2, l6, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius*10 );
		}
		
		//line 1, under
		if (GetRestrictedBounds(l3, l5, l6, l1, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		
		//line 1, right
		if (GetRestrictedBounds(l3, l5, l1, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}


		//line 2, left
		if (GetRestrictedBounds(l5, l4, cutter3, l2, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		
		//line 2, right
		if (GetRestrictedBounds(l5, l4, l2, l6, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		
		//line 2, under
		if (GetRestrictedBounds(l5, l4, l6, l1, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, 0, myTransform);
			dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		
		//line 2, right
		if (GetRestrictedBounds(l5, l4, l1, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		

		//top, above line 1
		if (GetRestrictedBounds(cutter1, l3, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			dBlock = DestructionManager.CreateCube();
			int anchor = 0;
			if(anchoredTop) anchor = anchor | ANCHORTOP;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			dBlock.Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) dBlock.rigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		}
		


		//bottom, after line 2
		if (GetRestrictedBounds(l4, cutter2, cutter3, cutter4, out tL, out tR, out bL, out bR)) {
			int anchor = 0;
			if(anchoredBottom) anchor = anchor | ANCHORBOTTOM;
			if(anchoredLeft) anchor = anchor | ANCHORLEFT;
			if(anchoredRight) anchor = anchor | ANCHORRIGHT;
			// Last, as in the other cuts, because Initialize rewrites the corners that the earlier
			// clips read.
			Initialize(tL, tR, bL, bR, 1.0f, myRenderer.sharedMaterial, anchor, myTransform);
			if(anchor == 0) myRigidbody.AddExplosionForce( 1000, impactPointWorld, impactRadius );
		} else {
			DestructionManager.RecycleCube(this);
		}
	}



	/// <summary>
	/// Finds the quad bounded by four lines and clips it to the current outline. Each corner starts
	/// where its two lines cross; if that lies outward of the matching outline corner on both axes
	/// it snaps to that corner, otherwise x is held by where the top or bottom line meets the
	/// outline's side and y by where the side line meets the outline's top or bottom edge. Returns
	/// true only when both left corners are strictly left of the right ones and both top corners
	/// strictly above the bottom ones; callers create no piece otherwise.
	/// </summary>
	private bool GetRestrictedBounds(MeshLimit top, MeshLimit bottom, MeshLimit left, MeshLimit right, out Vector2 tL, out Vector2 tR, out Vector2 bL, out Vector2 bR) {
		tL = VectorUtils.LineIntersection2D( top.point1, top.point2, left.point1, left.point2 );
		tR = VectorUtils.LineIntersection2D( top.point1, top.point2, right.point1, right.point2 );
		bL = VectorUtils.LineIntersection2D (bottom.point1, bottom.point2, left.point1, left.point2 );
		bR = VectorUtils.LineIntersection2D( bottom.point1, bottom.point2, right.point1, right.point2 );

		Vector2 sideCross;
		Vector2 topBottomCross;

		if(tL.x<=topLeft.x && tL.y>=topLeft.y) {
			tL = topLeft;
		} else {
			sideCross = VectorUtils.LineIntersection2D( top.point1, top.point2, topLeft, bottomLeft );
			topBottomCross = VectorUtils.LineIntersection2D( left.point1, left.point2, topLeft, topRight );
			tL.x = Mathf.Max(tL.x, sideCross.x);
			tL.y = Mathf.Min(tL.y, topBottomCross.y);
		}

		if(tR.x>=topRight.x && tR.y>=topRight.y) {
			tR = topRight;
		} else {
			sideCross = VectorUtils.LineIntersection2D( top.point1, top.point2, topRight, bottomRight );
			topBottomCross = VectorUtils.LineIntersection2D( right.point1, right.point2, topLeft, topRight );
			tR.x = Mathf.Min(tR.x, sideCross.x);
			tR.y = Mathf.Min(tR.y, topBottomCross.y);
		}

		// Example with outline corners at ±1, a bottom line at y = 0 and the left line on the
		// outline's left edge: the crossing (-1, 0) is not below -1, so it is clamped; the side
		// crossing is (-1, 0) and the edge crossing (-1, -1), so the max of x gives -1, the max of
		// y gives 0, and bL stays (-1, 0).
		if(bL.x<=bottomLeft.x && bL.y<=bottomLeft.y) {
			bL = bottomLeft;
		} else {
			sideCross = VectorUtils.LineIntersection2D( bottom.point1, bottom.point2, topLeft, bottomLeft );
			topBottomCross = VectorUtils.LineIntersection2D( left.point1, left.point2, bottomLeft, bottomRight );
			bL.x = Mathf.Max(bL.x, sideCross.x);
			bL.y = Mathf.Max(bL.y, topBottomCross.y);
		}

		if(bR.x>=bottomRight.x && bR.y<=bottomRight.y) {
			bR = bottomRight;
		} else {
			sideCross = VectorUtils.LineIntersection2D( bottom.point1, bottom.point2, topRight, bottomRight );
			topBottomCross = VectorUtils.LineIntersection2D( right.point1, right.point2, bottomLeft, bottomRight );
			bR.x = Mathf.Min(bR.x, sideCross.x);
			bR.y = Mathf.Max(bR.y, topBottomCross.y);
		}

		return tL.x<tR.x && bL.x<bR.x && tL.y>bL.y && tR.y>bR.y;
	}
	
	/// <summary>
	/// Rebuilds the mesh from the corner fields and returns their centre. The corners are shifted
	/// so their average is the origin, which changes the fields themselves; the returned centre,
	/// with z 0, is the shift the caller must apply to the transform. The mesh needs at least 24
	/// vertices, since UV indices up to 23 are written.
	/// </summary>
	private Vector3 ReshapeMesh() {
		Vector3[] verts = myMesh.vertices;
		Vector2[] uvs = myMesh.uv;
		// Copies of the uncentred corners; their y values become the V coordinate of the first
		// eight UVs.
		Vector2 tempUVTL = topLeft;
		Vector2 tempUVTR = topRight;
		Vector2 tempUVBL = bottomLeft;
		Vector2 tempUVBR = bottomRight;

		// Average of the four corners; corners (0,2), (2,2), (0,0), (2,0) give centre (1,1).
		Vector2 center = (topLeft+topRight+bottomLeft+bottomRight)/4.0f;

		topLeft-=center;
		topRight-=center;
		bottomLeft-=center;
		bottomRight-=center;
		
		// Even indices sit at z = -depth/2, odd ones at +depth/2 with y scaled by a random 0.9 to
		// 1.1, so the +Z face is slightly uneven.
		verts[0] = new Vector3( topLeft.x, topLeft.y, -0.5f * depth );
		verts[1] = new Vector3( topLeft.x, topLeft.y * Random.Range(0.9f, 1.1f), 0.5f * depth );
		verts[2] = new Vector3( topRight.x, topRight.y, -0.5f * depth );
		verts[3] = new Vector3( topRight.x, topRight.y * Random.Range(0.9f, 1.1f), 0.5f * depth );
		verts[4] = new Vector3( bottomLeft.x, bottomLeft.y, -0.5f * depth );
		verts[5] = new Vector3( bottomLeft.x, bottomLeft.y * Random.Range(0.9f, 1.1f), 0.5f * depth );
		verts[6] = new Vector3( bottomRight.x, bottomRight.y, -0.5f * depth );
		verts[7] = new Vector3( bottomRight.x, bottomRight.y * Random.Range(0.9f, 1.1f), 0.5f * depth );
		// Every later vertex copies the one eight places before it, so index i ends up equal to
		// index i mod 8; index 21 copies 13, which copies 5, the bottom-left +Z corner.
		for( int i = 8; i < verts.Length; i++ ) {
			verts[i] = verts[i - 8];
		}

		// U maps centred x from -1..1 onto 0..1, so x = -1 gives 0 and x = 1 gives 1; V is the
		// uncentred y.
		uvs[0] = new Vector2(topLeft.x*0.5f + 0.5f, tempUVTL.y);
		uvs[2] = new Vector2(topRight.x*0.5f + 0.5f, tempUVTR.y);
		uvs[4] = new Vector2(bottomLeft.x*0.5f + 0.5f, tempUVBL.y);
		uvs[6] = new Vector2(bottomRight.x*0.5f + 0.5f, tempUVBR.y);
		uvs[1] = uvs[0];
		uvs[3] = uvs[2];
		uvs[5] = uvs[4];
		uvs[7] = uvs[6];
		
		// Indices 8 to 15 use fixed U bands, 0 to 0.25 for the left corners and 0.75 to 1 for the
		// right ones, with centred y as V.
		uvs[9] = new Vector2( 0, topLeft.y );
		uvs[8] = new Vector2( 0.25f, topLeft.y );
		uvs[13] = new Vector2( 0, bottomLeft.y );
		uvs[12] = new Vector2( 0.25f, bottomLeft.y );
		uvs[10] = new Vector2( 0.75f, topRight.y );
		uvs[11] = new Vector2( 1, topRight.y );
		uvs[14] = new Vector2( 0.75f, bottomRight.y );
		uvs[15] = new Vector2( 1, bottomRight.y );

		// Indices 16 to 23 reuse the U values of the first eight with V fixed at 0.3 or 0.7.
		uvs[17] = new Vector2(uvs[0].x, 0.7f);
		uvs[19] = new Vector2(uvs[2].x, 0.7f);
		uvs[16] = new Vector2(uvs[0].x, 0.3f);
		uvs[18] = new Vector2(uvs[2].x, 0.3f);
		
		uvs[21] = new Vector2(uvs[4].x, 0.7f);
		uvs[23] = new Vector2(uvs[6].x, 0.7f);
		uvs[20] = new Vector2(uvs[4].x, 0.3f);
		uvs[22] = new Vector2(uvs[6].x, 0.3f);

		myMesh.vertices = verts;
		myMesh.uv = uvs;
		// Normals and bounds are recomputed for the new vertices; Impact relies on these bounds to
		// choose a side.
		myMesh.RecalculateNormals();
		myMesh.RecalculateBounds();

		return new Vector3(center.x, center.y, 0);
	}
}
