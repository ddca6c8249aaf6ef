// Stand-in for Unity Standard Assets' SmoothFollow: the camera trails its target from behind and above. Not Unity's code.
using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        public Transform target;
        public float distance = 10f;
        public float height = 5f;
        public float rotationDamping = 3f;
        public float heightDamping = 2f;

        public void SetTarget(Transform newTarget)
        {
            target = newTarget;
        }

        void LateUpdate()
        {
            if (target == null) return;
            float step = Time.deltaTime;
            float angle = transform.eulerAngles.y;
            float turn = ((target.eulerAngles.y - angle) % 360f + 540f) % 360f - 180f;
            angle += turn * Math.Min(1f, rotationDamping * step);
            float y = transform.position.y;
            y += (target.position.y + height - y) * Math.Min(1f, heightDamping * step);
            float rad = angle * MathF.PI / 180f;
            Vector3 t = target.position;
            transform.position = new Vector3(t.x - MathF.Sin(rad) * distance, y, t.z - MathF.Cos(rad) * distance);
            transform.LookAt(target);
        }
    }
}
