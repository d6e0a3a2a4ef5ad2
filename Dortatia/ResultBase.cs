/*
 * Result records made of a code and remarks, plus a typed-payload subclass and a shorthand with an
 * object payload.
 */
namespace Dortatia
{
    public class ResultBase
    {
        public int Result { get; set; }

        public string Remarks { get; set; }
    }

    public class ResultObject<T> : ResultBase
    {
        public T Data { get; set; }
    }

    public class ResultObject : ResultObject<object>
    { }
}
