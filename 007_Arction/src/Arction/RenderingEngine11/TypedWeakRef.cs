/*
 * Wraps System.WeakReference so the target is read and written as T. A target that was collected
 * or never set reads as null, and a live target of another type throws.
 */
namespace Arction.RenderingEngine11 {
    public class TypedWeakRef<T> : System.WeakReference where T : class {
        public TypedWeakRef(T Target = null) : base(Target) {
        }
        public T Target {
            get {
                object target = base.Target;
                if (target == null) {
                    return default(T);
                }
                T typedTarget = target as T;
                if (typedTarget == null) {
                    // This is reached only if a non-T object was stored through the base
                    // WeakReference, because the typed setter accepts only T.
                    throw new System.Exception(StringResources.Get(21929));
                }
                return typedTarget;
            }
            set {
                base.Target = value;
            }
        }
    }
}
