/*
 * Wraps a nullable bool in a reference type. Converting to bool? yields null both for a null
 * wrapper and for an unset Value.
 */
namespace ParatiePlusModel.Model.ModelObject
{
    public class MyBool
    {
        public bool? Value { get; set; }

        public MyBool()
        {
            Value = null;
        }

        public MyBool(bool? a)
        {
            Value = a;
        }

        public static implicit operator bool?(MyBool a) => a != null && a.Value.HasValue ? new bool?(a.Value.Value) : new bool?();
        public static explicit operator MyBool(bool? a) => new MyBool(a);
    }
}
