/*
 * Sends a conversion report and a session report through the OmotePlugin on the same object once
 * Toolbox.SavedataManager exists and Certification.ViewerId is non-zero, and sends another session
 * report whenever the app resumes. Start tries first, and if the conditions are not met yet,
 * Update retries every frame until the static flag records a send. The first instance to finish
 * Start stores itself in objCalsaRio and survives scene loads.
 */
using UnityEngine;
using System;

namespace Cute
{
	public class OmoteImpl : MonoBehaviour
	{
		/// <summary>
		/// Static, so once any instance has sent the conversion, no instance sends it again for the
		/// rest of the process.
		/// </summary>
		private static bool bSendConversionFinished = false;

		private static UnityEngine.Object objCalsaRio = null;
		/// <summary>
		/// Returns null until an instance has finished Start.
		/// </summary>
		public static OmotePlugin GetOmotePluginInstance()
		{
			if (objCalsaRio != null)
			{
				return (objCalsaRio as OmoteImpl).GetComponent<OmotePlugin>();
			}

			return null;
		}

		void Awake()
		{
			if (objCalsaRio != null)
			{
				return;
			}

			OmotePlugin omote = GetComponent<OmotePlugin>();
		}

		void Start()
		{
			if (objCalsaRio != null)
			{
				return;
			}
			OmotePlugin omote = GetComponent<OmotePlugin>();
			if (Toolbox.SavedataManager != null && Certification.ViewerId != 0)
			{
				omote.SendConversion(Certification.ViewerId.ToString());
				omote.SendSession();
				bSendConversionFinished = true;
			}


			DontDestroyOnLoad(this);
			objCalsaRio = this;
		}

		void Update()
		{
			if (!bSendConversionFinished && Toolbox.SavedataManager != null && Certification.ViewerId != 0)
			{
				OmotePlugin omote = GetComponent<OmotePlugin>();
				omote.SendConversion(Certification.ViewerId.ToString());
				omote.SendSession();
				bSendConversionFinished = true;
			}
		}

		void OnApplicationPause(bool pauseStatus)
		{
			OmotePlugin omote = GetComponent<OmotePlugin>();

			if (pauseStatus)
			{
			}
			else
			{
				omote.SendSession();
			}
		}
	}
}
