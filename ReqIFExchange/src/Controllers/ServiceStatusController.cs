/*
 * Reports a status snapshot of the running service. The entry assembly's version and the process
 * ID and name are captured when the controller is built. Each GET then adds the current
 * working-set size and counts drawn from the session manager's summaries.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using ReqIFExchange.Session;
using Microsoft.AspNetCore.Mvc;

namespace ReqIFExchange.Controllers;

/// <summary>
/// Provides the API that provides the current service status.
/// </summary>
[Route( "api/v1/[controller]" )]
[ApiController]
public class ServiceStatusController : ControllerBase
{
    public ServiceStatusController( ITTSessionManager sessionManager )
        {
        this.sessionManager = sessionManager;

        using ( Process currentProcess = Process.GetCurrentProcess() )
            {
            // Process is disposable, hence the using blocks; only plain values are read out of it
            // before disposal.
            Status = new StatusObject
                {
                Version = Assembly.GetEntryAssembly().GetName().Version.ToString(),
                PID = currentProcess.Id,
                Name = currentProcess.ProcessName
                };
            }
        }

    private StatusObject Status { get; set; }

    [HttpGet]
    public StatusObject Get()
        {
        using ( Process currentProcess = Process.GetCurrentProcess() )
            {
            Status.MemoryWorkingSet = currentProcess.WorkingSet64;
            }

        // The session count is reset, then incremented once per summary, while each summary's
        // JobCount is added to ActiveJobCount.
        Status.ActiveSessionCount = 0;
        foreach ( CTTReqIFSessionSummary summary in sessionManager.GetSessionSummaries() )
            {
            Status.ActiveSessionCount += 1;
            Status.ActiveJobCount += summary.JobCount;
            }
        return Status;
        }

    private readonly ITTSessionManager sessionManager;
    }

/// <summary>
/// Response shape returned by the Get action, filled partly at construction and partly per request.
/// </summary>
public class StatusObject
    {
    public string Version { get; set; }

    public int PID { get; set; }

    public string Name { get; set; }

    public long MemoryWorkingSet { get; set; }

    public int ActiveSessionCount { get; set; }

    public int ActiveJobCount { get; set; }
    };
