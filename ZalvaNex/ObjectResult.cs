namespace ZalvaNex
{
	/// <summary>
	/// 返回一项数据
	/// </summary>
	public class ObjectResult
	{
 		/// <summary>
 		/// All arguments are optional; a bare new ObjectResult() has Result 0 and null Data and
 		/// Remarks.
 		/// </summary>
 		public ObjectResult(int result = 0,object data = null,string remarks = null)
		{
			Result = result;
			Data =  data;
			Remarks = remarks;
		}
		/// <summary>
		/// 返回结果
		/// </summary>
		public int Result { get; set; }
		/// <summary>
		/// 解释
		/// </summary>
		public string Remarks { get; set; }
		/// <summary>
		/// 数据
		/// </summary>
		public object Data { get; set; }
	}
}
