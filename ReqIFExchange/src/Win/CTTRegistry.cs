/*
 * Reads the server's port from the Windows registry under HKEY_LOCAL_MACHINE. It tries the 64-bit
 * registry view first and the 32-bit view only when the first yields 0, so a value written by a
 * 32-bit installer is still found. The method returns 0 when neither view holds the key or a
 * usable value.
 */
using System;
using System.Runtime.Versioning;

namespace ReqIFExchange.Win
{
   public class CTTRegistry
   {
      const string ServerKey = "Software\\Alrelia Software\\TestTrack Pro\\TestTrack Server";
      const string ServerPortValueName = "ServerPort";

      [SupportedOSPlatform("windows")]
      public UInt16 LoadPELROBEXServerPort()
      {
         ushort port = 0;

         // The base key is disposed at the end of each using block, so the handle is closed before
         // the next view is opened.
         using( var localMachine = Microsoft.Win32.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64 ) )
         {
            port = GetPortValueFromLocalMachine( localMachine );
         }

         if( port == 0 )
         {
            using( var localMachine = Microsoft.Win32.RegistryKey.OpenBaseKey( Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32 ) )
            {
               port = GetPortValueFromLocalMachine( localMachine );
            }
         }

         return port;
      }

      [SupportedOSPlatform("windows")]
      ushort GetPortValueFromLocalMachine( Microsoft.Win32.RegistryKey localMachine )
      {
         ushort slPort = 0;

         // OpenSubKey opens the key read-only and returns null when it does not exist, which
         // leaves the port at 0.
         using( var alreliaKey = localMachine.OpenSubKey( ServerKey ) )
         {
            if( alreliaKey != null )
            {
               // The cast assumes a DWORD value. A missing value reads as 0, another type throws
               // here, and Convert.ToUInt16 throws for numbers outside 0–65535.
               int keyval = (int)alreliaKey.GetValue( ServerPortValueName, 0 );
               slPort = Convert.ToUInt16( keyval );
            }
         }
         return slPort;
      }
   }
}
