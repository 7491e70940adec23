/*
 * Boxes one value of any type in a mutable public field.
 */
namespace Lockstep {

    public class BaseDataWrapper<T> {

        public T value = default(T);

        public BaseDataWrapper(T t) {
            value = t;
        }
    }

}
