/*
 * Draws a hanging rope with a LineRenderer. Each frame, node 0 is pinned to the last start
 * position given to SetLineRender. The ActionRopeData chain is then stepped with the Setting
 * values, and the node positions are copied into the renderer. Start replaces _tentacleData and
 * _setting with fixed values, overwriting anything set in the Inspector. The other public methods
 * only change the renderer's width, material, texture scale or point count.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public class ActionRope : MonoBehaviour
{
	public LineRenderer currentLineRenderer1;	
	public float CustomLength;
	public ActionRopeData 		_tentacleData;
	private Vector2       	  	LineCreatePos;

	public GameObject 			origin;

	private Vector3				LineNode;

	public Setting				_setting;
	void Start () 
	{		
		// With these values the setting has length 7, radius 5, gravity 0.5, wind -0.5 and
		// friction 0.02, which Update passes to the chain every frame.
		_setting =new Setting(7,5,0.5f,-0.5f,0.02f,2);
		// Seven nodes, all starting at the origin with zero velocity. Spacing 0.5 and friction 0.2
		// are used by ActionRopeData.Update.
		_tentacleData		= new ActionRopeData (7    , 2, 0.5f, 0.2f);
		LineNode    	  	= new Vector3(0f, 0f ,0f);
		
	}

	public void SetLineWidth(float width){
		currentLineRenderer1.startWidth = width;
		currentLineRenderer1.endWidth = width;
	}

	public void SetScaleMaterial(Vector2 materScale)
	{
		currentLineRenderer1.material.SetTextureScale ("_MainTex", materScale);
	}
	public void SetMaterial(int ColorIndex)
	{
		Material material = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[ColorIndex];
		currentLineRenderer1.material = material;
	}
	public void ClearSetLine()
	{
		currentLineRenderer1.positionCount = 0;
	}

	public void SetLineRender(int length,int colorInx,Vector3 startPos, Vector3 endPos)
	{	
		Material material = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[colorInx];
		currentLineRenderer1.material = material;
        // Update resets positionCount to the node count every frame, so this value holds only
        // until the next frame.
        currentLineRenderer1.positionCount     = length;
		// The z of startPos is dropped; only x and y feed the anchor node.
		LineCreatePos     = new Vector2( startPos.x, startPos.y);
		_tentacleData.Move( LineCreatePos); 

	}
	
   void Update()
	{
		// Node 0 is re-pinned each frame because ActionRopeData.Update only moves nodes 1 and
		// beyond.
		_tentacleData.Move( LineCreatePos); 	
		_tentacleData.Update(           _setting.radius,  _setting.length, _setting.friction, _setting.wind, _setting.gravity);

		// Line Render Value
		currentLineRenderer1.positionCount   = _tentacleData.nodes.Count;
		// Each pass writes nodes i and i+1, so every index up to Count-1 is set, inner ones twice.
		// With fewer than two nodes nothing is written.
		for(int i = 0; i < _tentacleData.nodes.Count - 1; i++)
		{
			LineNode = _tentacleData.nodes[i].GetVec();
			currentLineRenderer1.SetPosition(i,LineNode);

			LineNode = _tentacleData.nodes[i+1].GetVec();
			currentLineRenderer1.SetPosition(i+1,LineNode);
		}
	}

	/// <summary>
	/// A chain where node 0 is the anchor and each later node follows the one before it at a fixed
	/// distance. Velocity is kept as the difference from the node's previous position.
	/// </summary>
	[Serializable] public class ActionRopeData
	{
		public float 			length;
		public float 			radius;
		public float 			spacing;
		public float 			friction;
		public List<Node> 		nodes;


		public ActionRopeData(float _length,float _radius,float _spacing,float _friction)
		{
			length 	= _length;
			radius  = _radius;
			spacing = _spacing;
			friction= _friction;
			nodes   = new List<Node>();

			for(int i = 0; i < _length; i++)
				nodes.Add(new Node());
		}
        public void Move(Vector2 _position)
        {
            nodes[0].x = _position.x;
            nodes[0].y = _position.y;
        }

        public void Update(float _radius, float _length, float _friction, float _wind, float _gravity)
		{
			int    	index  = 0;
			float 	nx = 0;
			float 	ny = 0;
			float 	ang  = 0;
			float 	tx = 0;
			float 	ty = 0;
			Node 	n1;
			Node 	n2 = nodes[0];

			_radius = radius * _radius;

			float amount = _radius / length;

			index = 1;
			// length is the float field from the constructor, so with 7 nodes the loop visits
			// indices 1 to 6. A length above the node count would index past the list.
			while(index < length)
			{
				n1    = nodes[index];

				n1.x += n1.vx;
				n1.y += n1.vy;

				nx    = n2.x - n1.x; // dir x
				ny    = n2.y - n1.y; // dir y

				ang   = Mathf.Atan2(ny ,nx);

				// tx,ty lie spacing*_length away from n1 toward n2. With spacing 0.5 and setting
				// length 7, that distance is 3.5.
				tx    = n1.x + Mathf.Cos(ang) * spacing * _length; // to x
				ty    = n1.y + Mathf.Sin(ang) * spacing * _length; // to y

				// Mirroring that offset about n2 puts n1 exactly 3.5 units from n2, on the side it
				// came from. This is the distance constraint.
				n1.x  = n2.x - (tx - n1.x);
				n1.y  = n2.y - (ty - n1.y);

				// Velocity is the displacement since the position stored on the previous call.
				n1.vx = n1.x - n1.ox;
				n1.vy = n1.y - n1.oy;

				// With the default values the damping factor is 0.2 * (1 - 0.02) = 0.196.
				n1.vx *= friction * (1-_friction);
				n1.vy *= friction * (1-_friction);

				// With the defaults, wind adds -0.5 to vx and gravity adds 0.5 to vy on every
				// call.
				n1.vx += _wind;
				n1.vy += _gravity;

				n1.ox = n1.x;
				n1.oy = n1.y;

				radius -= amount;

				// Each node is constrained to the already-updated node before it, so corrections
				// flow from the anchor outward in one pass.
				n2 = n1;
				index++;
			}
		}
	}

    [Serializable] public class Node
    {
        public float x;
        public float y;
        public float ox;
        public float oy;
        public float vx;
        public float vy;
        public Node(float _x, float _y)
        {
            x  = _x;
            y  = _y;
            // Setting the old position equal to the start gives a zero first velocity.
            ox = _x;
            oy = _y;
        }
		public Node()
		{
		}
		public Vector2 GetVec()
		{
			return new Vector2(x, y);
		}      
    }
	
	[Serializable] public class Setting
    {
        public float 			length;
        public float 			radius;
        public float 			gravity;
        public float			wind;
        public float			friction;
        public float			thickness;
        public Setting(float _length, float _radius, float _gravity,float _wind,float _friction,float _thickness)
        {
            length  	= _length;
            radius  	= _radius;
            gravity   	= _gravity;
            wind	 	= _wind;
            friction    = _friction;
            thickness	= _thickness;
        }
    }
}
