using UnityEngine;
using UnityEngine.Events;

namespace MiniGameTools
{
    //Script for dragging objects in WorldSpace
    [RequireComponent(typeof(Collider2D))]
    public class DragDrop : MonoBehaviour //Script implementation
    {
        public UnityEvent<Vector2> onMouseDown = new UnityEvent<Vector2>();
        public UnityEvent<Vector2> onMouseUp = new UnityEvent<Vector2>();
        
        
        private Plane dragPlane;      //Plane on which the drag is performed
        private Vector3 offset;       //offset from the hit
        private Camera _camera;
        private Transform _transform;

        private void Awake()
        {
            _camera = Camera.main;
            _transform = transform;
        }

        /// <summary>
        /// Overrides the Camera.main picked in Awake; call it after Awake for the override to
        /// stick.
        /// </summary>
        public void Init(Camera camera)
        {
            _camera = camera;
            _transform = transform;
        }

        private void OnMouseUp()
        {
            onMouseUp?.Invoke(_transform.position);
        }

        private void OnMouseDown() //When the point is pressed
        {
            // The plane faces the camera and passes through the object, so dragging keeps the
            // object's depth from the camera the same.
            dragPlane = new Plane(_camera.transform.forward, _transform.position);   //Create a plane on which to drag
            var ray = _camera.ScreenPointToRay(Input.mousePosition);                  //Create a ray from the camera
            dragPlane.Raycast(ray, out var  planeDist);                               //Get the distance to the plane
            // Storing the offset keeps the grab point under the cursor instead of snapping the
            // object's pivot to it.
            offset = _transform.position - ray.GetPoint(planeDist);              //Calculate the offset
            onMouseDown?.Invoke(_transform.position);
        }

        private void OnMouseDrag() //Viewing the drag process
        {
            var ray = _camera.ScreenPointToRay(Input.mousePosition);   //Create a ray from the camera
            dragPlane.Raycast(ray, out var  planeDist);                //Get the distance to the plane
            // Uses the plane built on mouse down, so the object stays at that depth for the whole
            // drag.
            _transform.position = ray.GetPoint(planeDist) + offset;       //projecting an object onto a plane and taking into account the offset
        }
    }
}
