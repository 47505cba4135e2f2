/*
 * Declares plain data classes for payment-related JSON. One is a callback with code, message,
 * payData and a nested open-pay command, and another holds request parameters with pay and user
 * info. One shared instance is created eagerly.
 */
using Jalderio;

public class JSONSerialization
{
	public static JSONSerialization Instance {
		get {
			return instance;
		}
	}

	private static JSONSerialization instance = new JSONSerialization ();

	public class CallBackJson {
		public OpenPay data;
		public int code;
		public string msg;
		public string payData;
	}

	//内嵌类
	public class OpenPay {
		/// <summary>
		/// Every new OpenPay starts with this command path unless it is overwritten.
		/// </summary>
		public string cmd = "/c/openPay";
		public string data;
	}

	//基本json
	public class JsonParms  {
		public PayInfo payInfo;
		public UserInfo userInfo;
	}

	//内嵌
	public class PayInfo {
		public string payId;
		public string orderno;
	}

	//内嵌
	public class UserInfo {
	}


}
