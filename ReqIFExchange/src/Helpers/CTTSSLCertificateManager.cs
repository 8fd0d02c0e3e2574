/*
 * Creates a self-signed RSA certificate for local HTTPS. It is valid for the loopback addresses,
 * localhost and this machine's name, and is returned after being reloaded from a
 * password-protected PFX.
 */
using System;
using System.IO;
using System.Net;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ReqIFExchange.Helpers;

public class CTTSSLCertificateManager
{
	// https://learn.microsoft.com/en-us/aspnet/core/security/docker-https?view=aspnetcore-6.0#development-environment
	[SupportedOSPlatform( "windows" )]
	public static X509Certificate2 BuildSelfSignedCertificate( string certificateName, string certificatePassword )
	{
		var sanBuilder = new SubjectAlternativeNameBuilder();
		sanBuilder.AddIpAddress( IPAddress.Loopback );
		sanBuilder.AddIpAddress( IPAddress.IPv6Loopback );
		sanBuilder.AddDnsName( "localhost" );
		sanBuilder.AddDnsName( Environment.MachineName );

		var distinguishedName = new X500DistinguishedName( $"CN={certificateName}" );

		using var rsa = RSA.Create( 2048 );
		var request = new CertificateRequest(
			distinguishedName,
			rsa,
			HashAlgorithmName.SHA256,
			RSASignaturePadding.Pkcs1 );

		// The false argument marks both this key usage extension and the enhanced key usage
		// extension below as non-critical.
		request.CertificateExtensions.Add(
			new X509KeyUsageExtension(
				X509KeyUsageFlags.DataEncipherment | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.DigitalSignature,
				false ) );

		request.CertificateExtensions.Add(
			new X509EnhancedKeyUsageExtension(
				new OidCollection { new Oid( "1.3.6.1.5.5.7.3.1" ) },
				false ) );

		request.CertificateExtensions.Add( sanBuilder.Build() );

		// The start date is set one day back so the certificate is already valid when it is
		// created. The end date is 3650 days ahead.
		var certificate = request.CreateSelfSigned( new DateTimeOffset( DateTime.UtcNow.AddDays( -1 ) ), new DateTimeOffset( DateTime.UtcNow.AddDays( 3650 ) ) );
		certificate.FriendlyName = certificateName;

		// Exporting to PFX and reimporting with MachineKeySet gives a certificate whose private
		// key comes from the PFX, not from the rsa object that is disposed when this method
		// returns.
		return new X509Certificate2(
			certificate.Export( X509ContentType.Pfx, certificatePassword ), certificatePassword, X509KeyStorageFlags.MachineKeySet
		);
	}
}
