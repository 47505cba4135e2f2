/*
 * Serializable holder whose one list lets JsonUtility handle array data.
 */
using System;
using System.Collections.Generic;

namespace GameBasic.IO
{
	/// <summary>
	/// JsonUtility不能直接解析数组，用"datas"字段包一层（与CvsData.ToJason写出的键一致）
	/// </summary>
	[Serializable]
	public class JsonArray<T>
	{
		public List<T> datas;
	}
}
