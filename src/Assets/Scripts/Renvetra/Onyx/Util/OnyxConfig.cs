/*
 * Declares OnyxConfig with a public constructor and a static InitConfig method, both with empty
 * bodies.
 */
using Renvetra.Onyx.Core;
using UnityEngine;


namespace Assets.Scripts.Renvetra.Onyx.Util
{
	public class OnyxConfig 
	{

		public OnyxConfig ()
		{
		}

		public static void InitConfig(){
		}

	}
}
