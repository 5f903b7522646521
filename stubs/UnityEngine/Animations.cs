// Stand-in for UnityEngine.Animations.ParentConstraint and ConstraintSource: the constrained object follows its
// sources' position and rotation with the per-source offsets, applied once a frame before LateUpdate.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Animations
{
    public struct ConstraintSource
    {
        public Transform sourceTransform { get; set; }
        public float weight { get; set; }
    }

    public class ParentConstraint : Behaviour
    {
        private static readonly List<ParentConstraint> All = new List<ParentConstraint>();
        private List<ConstraintSource> _sources = new List<ConstraintSource>();
        private List<Vector3> _translationOffsets = new List<Vector3>();
        private List<Vector3> _rotationOffsets = new List<Vector3>();

        static ParentConstraint() { StandInEngine.BeforeLateUpdate += ApplyAll; }
        public ParentConstraint() { All.Add(this); }

        public bool constraintActive { get; set; }
        public Vector3 translationAtRest { get; set; }
        public Vector3 rotationAtRest { get; set; }

        public int AddSource(ConstraintSource source)
        {
            _sources.Add(source);
            _translationOffsets.Add(Vector3.zero);
            _rotationOffsets.Add(Vector3.zero);
            return _sources.Count - 1;
        }

        public ConstraintSource GetSource(int index) => _sources[index];
        public void SetTranslationOffset(int index, Vector3 offset) => _translationOffsets[index] = offset;
        public void SetRotationOffset(int index, Vector3 offset) => _rotationOffsets[index] = offset;

        private static void ApplyAll()
        {
            All.RemoveAll(c => c.destroyed);
            foreach (var c in All.ToList())
                if (c.isActiveAndEnabled && c.constraintActive) c.Apply();
        }

        private void Apply()
        {
            Vector3 pos = Vector3.zero;
            Quaternion rot = default;
            float total = 0;
            for (var i = 0; i < _sources.Count; i++)
            {
                var s = _sources[i];
                if (s.sourceTransform == null || s.weight <= 0) continue;
                var q = s.sourceTransform.rotation;
                pos += (s.sourceTransform.position + q * _translationOffsets[i]) * s.weight;
                rot = total == 0 ? q * Quaternion.Euler(_rotationOffsets[i])
                    : Quaternion.Slerp(rot, q * Quaternion.Euler(_rotationOffsets[i]), s.weight / (total + s.weight));
                total += s.weight;
            }
            if (total <= 0)
            {
                if (!_sources.Any(s => s.sourceTransform != null)) return;
                transform.localPosition = translationAtRest;
                transform.localEulerAngles = rotationAtRest;
                return;
            }
            transform.SetPositionAndRotation(pos / total, rot);
        }
    }
}
