/*
 * Gives an object a one-unit square mesh whose pivot sits at one of nine anchor points, and
 * assigns it as the MeshFilter's shared mesh. Awake turns the anchor enum into horizontal and
 * vertical offsets of -1, 0 or 1. SetMesh first looks for a loaded mesh with the matching name, so
 * objects with the same anchor share one mesh. It builds a new mesh only when none is found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Plane2 : MonoBehaviour {

	public enum Anchor
	{	
			TopLeft,
			Top,
			TopRight,
			Center,
			BottomLeft,
			Bottom,
			BottomRight,
			Left,
			Right
	}

	public Anchor anchor;

	// Use this for initialization
	void Awake () {
		MeshFilter filter = this.GetComponent<MeshFilter>();
		// Awake also runs in the editor because of ExecuteInEditMode. A mesh that is already
		// assigned is left alone.
		if(filter.sharedMesh == null)
		{
		switch(anchor)
		{
			case Anchor.TopLeft:
				SetMesh(gameObject,-1,-1,"Plane2TopLeft");
				break;
			case Anchor.Top:
				SetMesh(gameObject,0,-1,"Plane2Top");
				break;
			case Anchor.TopRight:
				SetMesh(gameObject,1,-1,"Plane2TopRight");
				break;
			case Anchor.Center:
				SetMesh(gameObject,0,0,"Plane2Center");
				break;
			case Anchor.BottomLeft:
				SetMesh(gameObject,-1,1,"Plane2BottomLeft");
				break;
			case Anchor.Bottom:
				SetMesh(gameObject,0,1,"Plane2Bottom");
				break;
			case Anchor.BottomRight:
				SetMesh(gameObject,1,1,"Plane2BottomRight");
				break;
			case Anchor.Left:
				SetMesh(gameObject,-1,0,"Plane2Left");
				break;
			case Anchor.Right:
				SetMesh(gameObject,1,0,"Plane2Right");
				break;
		}
		}
	}

	public static void SetMesh(GameObject go, int anchorHorizontal, int anchorVertical, string name) {

		MeshFilter filter = go.GetComponent<MeshFilter>();
		if (filter == null) filter = go.AddComponent<MeshFilter>();

		Mesh mesh = null;
		Object[] objs = Object.FindObjectsOfType(typeof(Mesh));
		for(int i=0;i<objs.Length;i++)
		{
			if(objs[i].name == name)
			{
				mesh = (Mesh)objs[i];
				break;
			}
		}

		if (mesh == null)
		{
			mesh = new Mesh();
			mesh.name = name;
			mesh.Clear();

			Vector3[] v = new Vector3[4];
			Vector3[] n = new Vector3[4];
			Vector2[] uv = new Vector2[4];
			int[] ind = new int[6];

			float left;
			// left and top are the quad's top-left corner in local space. For example,
			// anchorHorizontal 1 gives left -1, so x spans -1 to 0 and the pivot sits on the right
			// edge.
			if (anchorHorizontal == -1) left = 0f;
			else if (anchorHorizontal == 1) left = -1f;
			else left = -0.5f;

			float top;
			if (anchorVertical == -1) top = 0f;
			else if (anchorVertical == 1) top = 1f;
			else top = 0.5f;

			v[0] = new Vector3(left, top, 0f);
			v[1] = new Vector3(left + 1f, top, 0f);
			v[2] = new Vector3(left + 1f, top - 1f, 0f);
			v[3] = new Vector3(left, top - 1f, 0f);

			n[0] = Vector3.back;
			n[1] = Vector3.back;
			n[2] = Vector3.back;
			n[3] = Vector3.back;

			uv[0] = new Vector3(0f, 1f, 0f);
			uv[1] = new Vector3(1f, 1f, 0f);
			uv[2] = new Vector3(1f, 0f, 0f);
			uv[3] = new Vector3(0f, 0f, 0f);

			// Triangles 0-1-3 and 1-2-3 cover the quad. They wind clockwise when seen from -z, the
			// side the normals face.
			ind[0] = 0;
			ind[1] = 1;
			ind[2] = 3;
			ind[3] = 1;
			ind[4] = 2;
			ind[5] = 3;

			mesh.vertices = v;
			mesh.triangles = ind;
			mesh.uv = uv;
			mesh.normals = n;
		}
		filter.sharedMesh = mesh;
	}
}
