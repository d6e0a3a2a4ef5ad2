/*
 * A mutable result record holding an int result code, an untyped payload and remark text, which
 * default to 0, null and null.
 */
namespace Dortatia 
{
    public class ObjectResult
    {
        public ObjectResult(int result = 0, object data = null, string remarks = null)
        {
            this.Result = result;
            this.Data = data;
            this.Remarks = remarks;
        }
        public int Result { get; set; }

        public string Remarks { get; set; }

        public object Data { get; set; }
    }
}
