/*
 * Service settings: connection details for the PELROBEX server, an RSA encryption flag, and
 * factories for the EF Core database context and its options builder.
 */
using PELROBEXNetworkDotNet;
using Microsoft.EntityFrameworkCore;
using ReqIFExchange.Database;

namespace ReqIFExchange
{
    public interface ITTReqIFServiceConfiguration
    {
        PELROBEXNetworkDotNet.CTTServerConnectionInfo PELROBEXServerInfo { get; }

        bool UseRSAEncryption { get; set; }

        DbContextOptionsBuilder<CTTReqIFDbContext> CreateDbContextOptionsBuilder();

        CTTReqIFDbContext CreateDbContext();
    }
}
