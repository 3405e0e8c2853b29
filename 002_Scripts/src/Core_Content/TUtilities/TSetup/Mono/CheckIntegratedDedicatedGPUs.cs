/*
 * On Start, prints graphics device information. When the primary device vendor is Intel, it also
 * logs each listed device with its description, its active flag and the vendor derived from that
 * description.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

namespace NordaVan.TCoreContent.TUtilities
{
  public class CheckIntegratedDedicatedGPUs : MonoBehaviour
  {
    private void Start()
    {
      GraphicsHelper.GraphicsDevicePrint();

      var list = GraphicsHelper.GraphicsDeviceInfo();
      if( list == null )
      {
        return;
      }

      var multipleGraphicDevicesActive = false;
      if( GraphicsHelper.GraphicsDeviceVendor() == GraphicsHelper.EGraphicsDeviceVendor.Intel )
      {
        var str =
          "Device list:\n";
        foreach( var d in list )
        {
          var v = GraphicsHelper.GraphicsDeviceVendor( d._sDescription );
          // Becomes true once any listed device resolves to NVidia or AMD.
          multipleGraphicDevicesActive |= v == GraphicsHelper.EGraphicsDeviceVendor.NVidia || v == GraphicsHelper.EGraphicsDeviceVendor.AMD;
          str += "Name: " + d._sDescription + " Active: " + d._bActive.ToString() + " Vendor: " + v.ToString() + "\n";
        }
        Debug.Log( str );
      }
    }
  }
}
