using UnityEngine;

namespace FMod
{
    public class StoreDetector : MonoBehaviour
    {
        [SerializeField]
        private string googlePlayPackageName = string.Empty;

        [SerializeField]
        private string googlePlaySignatureBase64 = string.Empty;

        private void Start()
        {
            googlePlayPackageName = googlePlayPackageName.ToUpper().Trim();
            googlePlaySignatureBase64 = googlePlaySignatureBase64.Trim();

            if (!IsFromPlayStore())
            {
                Analytics.LogEvent("OutSideGooglePlay", 1, null);
            }
        }

        private bool IsFromPlayStore()
        {
#if UNITY_ANDROID
            if (!IsRightIndentifier())
            {
                Analytics.LogEvent("FalseIdentifer_" + Application.identifier, 1, null);
                return false;
            }
            if (!IsRightSignature())
            {
                return false;
            }
#endif
            return true;
        }

        private bool IsRightIndentifier()
        {
            return Application.identifier.ToUpper() == googlePlayPackageName;
        }

        private bool IsRightSignature()
        {
#if UNITY_ANDROID
            try
            {
                return IsRightSignature_API28();
            }
            catch (System.Exception)
            {
                return IsRightSignature_API1();
            }
#else
            return true;
#endif
        }

        private bool IsRightSignature_API1()
        {
#if UNITY_ANDROID
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ajo_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            //5// Get Package Manager object
            AndroidJavaObject pm = ajo_Activity.Call<AndroidJavaObject>("getPackageManager");

            //6// Prepare to retrieve signature of current application
            AndroidJavaClass cls_PackageManager = new AndroidJavaClass("android.content.pm.PackageManager");
            int GET_SIGNATURES = cls_PackageManager.GetStatic<int>("GET_SIGNATURES");

            //7// Retrieve the package info of the current application
            AndroidJavaObject pkgInfo = pm.Call<AndroidJavaObject>("getPackageInfo", Application.identifier, GET_SIGNATURES);

            //8// Retrieve the list of signatures of the installed package
            AndroidJavaObject[] signatures;
            signatures = pkgInfo.Get<AndroidJavaObject[]>("signatures");

            //11// Check the hashes of the signatures associated with the package
            return IsRightSignature(signatures);
#else
            return true;
#endif
        }

        private bool IsRightSignature_API28()
        {
#if UNITY_ANDROID
            AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ajo_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            //5// Get Package Manager object
            AndroidJavaObject pm = ajo_Activity.Call<AndroidJavaObject>("getPackageManager");

            //6// Prepare to retrieve signature of current application
            AndroidJavaClass cls_PackageManager = new AndroidJavaClass("android.content.pm.PackageManager");
            int GET_SIGNATURES = cls_PackageManager.GetStatic<int>("GET_SIGNING_CERTIFICATES");

            //7// Retrieve the package info of the current application
            AndroidJavaObject pkgInfo = pm.Call<AndroidJavaObject>("getPackageInfo", Application.identifier, GET_SIGNATURES);

            //8// Retrieve the list of signatures of the installed package
            AndroidJavaObject signingInfo = pkgInfo.Get<AndroidJavaObject>("signingInfo");
            AndroidJavaObject[] signatures = signingInfo.Call<AndroidJavaObject[]>("getApkContentsSigners");

            //11// Check the hashes of the signatures associated with the package
            return IsRightSignature(signatures);
#else
            return true;
#endif
        }

        private bool IsRightSignature(AndroidJavaObject[] signatures)
        {
            if (signatures == null)
            {
                Analytics.LogEvent("FalseSignature_null", 1, null);
                return false;
            }
            if (signatures.Length == 0)
            {
                Analytics.LogEvent("FalseSignature_null", 1, null);
                return false;
            }
            foreach (AndroidJavaObject signature in signatures)
            {
                string signatureString = GetBase64Signature(signature);
                if (signatureString == googlePlaySignatureBase64)
                {
                    return true;
                }
                else
                {
                    Debug.LogFormat("False signature: {0}", signatureString);
                    Analytics.LogEvent("FalseSignature_" + signatureString.Substring(0, 10), 1, null);
                }
            }

            return false;
        }

        private string GetBase64Signature(AndroidJavaObject signature)
        {
            byte[] rawCert = signature.Call<byte[]>("toByteArray");

            AndroidJavaClass jc_MessageDigest = new AndroidJavaClass("java.security.MessageDigest");

            //9// Retrieve the instance of the SHA-1 digester
            AndroidJavaObject md = jc_MessageDigest.CallStatic<AndroidJavaObject>("getInstance", "SHA");

            //10// Generate the hash from the signaure bytes
            md.Call("update", rawCert);

            string signatureString = System.Convert.ToBase64String(md.Call<byte[]>("digest"));
            return signatureString;
        }
    }
}
