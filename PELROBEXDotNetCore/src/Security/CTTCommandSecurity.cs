/*
 * Assigns a fixed integer to each securable command, from NoRestriction at 0 through LastCommand
 * at 437. Blank lines group the commands mostly by item kind: defects first, then users, groups,
 * filters, reports and project settings, with test cases, test runs, requirements and documents in
 * later blocks. Every value is written out, so each number is independent of member order. Two
 * names, FirstCommand and AddDefect, share the value 1.
 */
namespace PELROBEXDotNetCore.Security;

/// <summary>
/// The underlying type is int because none is given. Apart from 370 through 374, every integer from
/// 1 to 436 has a name.
/// </summary>
public enum CTTCommandSecurity
{
    /// <summary>
    /// Zero is what C# gives an unassigned enum field or default(CTTCommandSecurity), so a command
    /// value that was never set reads as NoRestriction.
    /// </summary>
    NoRestriction = 0,
    /// <summary>
    /// FirstCommand and AddDefect are both 1, so they compare equal and cannot both be case labels
    /// in one switch. Enum.ToString and Enum.GetName on 1 may return either name, so nothing should
    /// depend on which text comes back.
    /// </summary>
    FirstCommand = 1,

    /// <summary>
    /// Add, View, Edit and Delete follow one another here for defects, for users from 5, for user
    /// groups from 9 and for test configs from 14. Within these blocks ViewX is AddX plus 1 and
    /// DeleteX is AddX plus 3; for example, DeleteUserGroup is 9 plus 3, which is 12.
    /// </summary>
    AddDefect = 1,
    ViewDefect = 2,
    EditDefect = 3,
    DeleteDefect = 4,

    AddUser = 5,
    ViewUser = 6,
    EditUser = 7,
    DeleteUser = 8,

    AddUserGroup = 9,
    ViewUserGroup = 10,
    EditUserGroup = 11,
    DeleteUserGroup = 12,

    /// <summary>
    /// SeeSecurityTab alone takes 13, which is why the test config block starts at 14.
    /// </summary>
    SeeSecurityTab = 13,

    AddTestConfig = 14,
    ViewTestConfig = 15,
    EditTestConfig = 16,
    DeleteTestConfig = 17,

    /// <summary>
    /// A single AddFilter covers adding, while view, edit and delete here apply to shared filters.
    /// The own-filter counterparts sit at 83 through 86, after MarkOwnFilterAsShared at 82. Reports
    /// split the same way, at 22 to 26 and 87 to 92.
    /// </summary>
    AddFilter = 18,
    ViewSharedFilter = 19,
    EditSharedFilter = 20,
    DeleteSharedFilter = 21,

    AddReport = 22,
    ViewSharedReport = 23,
    EditSharedReport = 24,
    DeleteSharedReport = 25,
    RunSharedReport = 26,

    EditProjectInfo = 27,
    EditDatabaseOptions = 28,
    SetupProjectFields = 29,

    ShowLoggedOnUsers = 30,
    AssignDefect = 31,
    FixDefect = 32,
    VerifyDefect = 33,
    CloseDefect = 34,
    ReOpenDefect = 35,
    CompactProject = 36,
    SetPassword = 37,
    ViewUserLoginInfo = 38,
    EditClosedDefects = 39,
    EstimateDefect = 40,
    CommentDefect = 41,
    AddTask = 42,
    ViewTask = 43,
    EditTask = 44,
    DeleteTask = 45,
    ReleaseDefect = 46,
    MergeDefects = 47,
    BackupProject = 48,
    /// <summary>
    /// The Duplicate commands for seven kinds sit together at 49 through 55, away from their Add,
    /// View, Edit and Delete blocks. DuplicateCustomer, at 55, comes just before the customer block
    /// that starts at 56.
    /// </summary>
    DuplicateDefect = 49,
    DuplicateUser = 50,
    DuplicateUserGroup = 51,
    DuplicateTestConfig = 52,
    DuplicateSharedFilter = 53,
    DuplicateSharedReport = 54,
    DuplicateCustomer = 55,

    AddCustomer = 56,
    ViewCustomer = 57,
    EditCustomer = 58,
    DeleteCustomer = 59,

    AttachmentSettings = 60,
    ToggleSUMU = 61,

    NumberDefects = 62,
    RenumberDefects = 63,
    SetupDefectNumbering = 64,

    MakeUserCustomer = 65,
    MakeCustomerUser = 66,

    SaveProjectTemplate = 67,
    ReleaseToTesting = 68,
    CustomerVerifyDefect = 69,
    ReleaseToCustTesting = 70,
    ImportFromTextFile = 71,
    ExportToTextFile = 72,

    InactivateUser = 73,
    InactivateCustomer = 74,
    KillLoggedOnUsers = 75,
    /// <summary>
    /// Own and others' historical actions get adjacent values. The pair recurs for test cases at
    /// 151 and 152, test runs at 180 and 181, requirements at 268 and 269, and documents at 311 and
    /// 312.
    /// </summary>
    EditOwnHistoricalActions = 76,
    EditOthersHistoricalActions = 77,
    DeleteDefectHistoricalActions = 78,
    SeeDefectEmailTab = 79,
    SeeWorkflowTab = 80,
    EditOwnEmailNotifyOptions = 81,

    MarkOwnFilterAsShared = 82,
    ViewOwnFilter = 83,
    EditOwnFilter = 84,
    DeleteOwnFilter = 85,
    DuplicateOwnFilter = 86,

    MarkReportAsShared = 87,
    ViewOwnReport = 88,
    EditOwnReport = 89,
    DeleteOwnReport = 90,
    RunOwnReport = 91,
    DuplicateOwnReport = 92,

    EditVersionFieldList = 93,
    AddAttachment = 94,
    RemoveAttachment = 95,
    ViewExtractAttachment = 96,

    AddNotifyUser = 97,
    RemoveNotifyUser = 98,
    AddReportedByRecord = 99,
    RemoveReportedByRecord = 100,

    SeeHistoryTab = 101,
    SeeSourceCodeTab = 102,

    ConfigureSourceControlIntegration = 103,
    PerformSourceControlActions = 104,

    EditFieldRelationships = 105,
    ImportFromXMLFile = 106,
    ExportToXMLFile = 107,
    DeleteHistoricalDefectInfo = 108,

    ViewHelpDeskTicket = 109,
    ModifyOwnUserPassword = 110,
    ModifyOwnGeneralUserSettings = 111,
    AllowWindowsClientLogin = 112,
    AllowWebClientLogin = 113,
    AllowAddInLogin = 114,
    AllowSOAPLogin = 115,
    ChangeOwnListCols = 116,
    EditDefectsAssignedToAnyone = 117,
    RenameFieldLabels = 118,
    ConfigReqFieldsDefaultVals = 119,
    ConfigEmailTemplates = 120,
    CreateReleaseNotesOutput = 121,

    EditUserGroupSettings = 122,
    ConfigTriggerRules = 123,
    MarkSharedFilterAsShared = 124,

    EditDefectWorkflow = 125,
    ConfigAutoNotifyRules = 126,

    AddDefectEventAttachment = 127,
    RemoveDefectEventAttachment = 128,
    ViewExtractDefectEventAttachment = 129,

    BulkFieldChange = 130,
    OverrideWorkflow = 131,

    /// <summary>
    /// Both _Obsolete members keep their numbers, 132 and 133. Because every value is explicit,
    /// AllowSpellChecking stays at 134 regardless, and deleting them would only leave 132 and 133
    /// without names.
    /// </summary>
    AllowHLinkLogin_Obsolete = 132,
    AllowHLinkAdmin_Obsolete = 133,
    AllowSpellChecking = 134,
    AllowSpellCheckOptionsEdit = 135,

    ConfigureLinks = 136,
    ViewLinkDefinition = 137,
    AddLink = 138,
    ViewLink = 139,
    EditLink = 140,
    DeleteLink = 141,
    SeeLinksTab = 142,
    ViewAuditLog = 143,

    /// <summary>
    /// Test case and test run commands fill 144 to 197. They mirror many defect commands, such as
    /// bulk change, override workflow and event attachments, under new numbers rather than reusing
    /// the defect values.
    /// </summary>
    NumberTestCases = 144,
    RenumberTestCases = 145,
    AddTestCases = 146,
    ViewTestCases = 147,
    EditTestCases = 148,
    DeleteTestCases = 149,
    DuplicateTestCases = 150,

    EditTestCaseOwnHistoricalActions = 151,
    EditTestCaseOthersHistoricalActions = 152,
    DeleteTestCaseHistoricalActions = 153,

    SeeTestCaseCoverageTab = 154,
    SeeTestCaseWorkflowTab = 155,
    SeeTestCaseLinksTab = 156,
    SeeTestCaseHistoryTab = 157,

    AddTestCaseAttachment = 158,
    RemoveTestCaseAttachment = 159,
    ViewExtractTestCaseAttachment = 160,

    TestCaseBulkFieldChange = 161,
    TestCaseOverrideWorkflow = 162,

    AddTestCaseEventAttachment = 163,
    RemoveTestCaseEventAttachment = 164,
    ViewExtractTestCaseEventAttachment = 165,
    EditClosedTestCases = 166,
    EditTestCasesAssignedToAnyone = 167,

    EditTestCaseWorkflow = 168,
    DeleteHistoricalTestCaseInfo = 169,

    GenerateTestRuns = 170,
    ViewTestRuns = 171,
    EditTestRuns = 172,
    DeleteTestRuns = 173,
    DuplicateTestRuns = 174,

    AddTestRunEventAttachment = 175,
    RemoveTestRunEventAttachment = 176,
    ViewExtractTestRunEventAttachment = 177,
    EditClosedTestRuns = 178,
    EditTestRunsAssignedToAnyone = 179,

    EditTestRunOwnHistoricalActions = 180,
    EditTestRunOthersHistoricalActions = 181,
    DeleteTestRunHistoricalActions = 182,

    SeeTestRunCoverageTab = 183,
    SeeTestRunWorkflowTab = 184,
    SeeTestRunLinksTab = 185,
    SeeTestRunHistoryTab = 186,

    RemoveAttachmentFromTestCase = 187,
    ViewExtractAttachmentFromTestCase = 188,

    AddTestRunResultAttachment = 189,
    RemoveTestRunResultAttachment = 190,
    ViewExtractTestRunResultAttachment = 191,

    TestRunOverrideWorkflow = 192,
    EditTestRunWorkflow = 193,
    DeleteHistoricalTestRunInfo = 194,
    TestRunBulkFieldChange = 195,

    RunAutomatedScriptFromTestCase = 196,
    RunAutomatedScriptFromTestRun = 197,

    AddCoverageVariables = 198,
    EditCoverageVariables = 199,
    RemoveCoverageVariables = 200,
    AddAdditionalCoverageVariables = 201,
    EditAdditionalCoverageVariables = 202,
    DeleteAdditionalCoverageVariables = 203,
    InsertProblemStatements = 204,

    SeeTestCaseDetailsTab = 205,
    SeeTestCaseStepsTab = 206,
    SeeTestCaseFilesTab = 207,
    SeeTestCaseScriptsTab = 208,
    SeeTestCaseFileAttachmentsTab = 209,
    SeeTestCaseSourceCodeTab = 210,
    SeeTestCaseTestRunsTab = 211,

    SeeTestRunDetailsTab = 212,
    SeeTestRunStepsTab = 213,
    SeeTestRunFilesTab = 214,
    SeeTestRunScriptsTab = 215,
    SeeTestRunFileAttachmentsTab = 216,
    SeeTestRunSourceCodeTab = 217,

    PerformTestCaseSourceControlActions = 218,
    PerformTestRunSourceControlActions = 219,

    SeeTestCaseEmailTab = 220,
    SeeTestRunEmailTab = 221,
    WorkWithOrphanedEmail = 222,
    ReplyToDefectEmail = 223,
    ReplyToTestCaseEmail = 224,
    ReplyToTestRunEmail = 225,
    ViewDefectEmail = 226,
    ViewTestCaseEmail = 227,
    ViewTestRunEmail = 228,
    DeleteDefectEmail = 229,
    DeleteTestCaseEmail = 230,
    DeleteTestRunEmail = 231,
    SendTrackedDefectEmail = 232,
    SendTrackedTestCaseEmail = 233,
    SendTrackedTestRunEmail = 234,

    ConfigEscalationRules = 235,

    RunExecutables = 236,

    SeeOverviewTab = 237,
    HideOverviewTab = 238,

    LockProject = 239,

    AddPublicFolder = 240,
    ViewPublicFolder = 241,
    EditPublicFolder = 242,
    DeletePublicFolder = 243,
    AddItemsToFolder = 244,
    RemoveItemsFromFolder = 245,
    MakePublicFolderPrivate = 246,
    WorkWithPrivateFolders = 247,
    SeeDefectFoldersTab = 248,
    DeleteHistoricalFolder = 249,

    MarkFilterPublished = 250,
    EditPublishedFilter = 251,
    DeletePublishedFilter = 252,
    DuplicatePublishedFilter = 253,

    SeeTestCaseFoldersTab = 254,
    SeeTestRunFoldersTab = 255,

    ViewCompanyInfo = 256,
    ViewGroupInfo = 257,
    AddExternalReports = 258,

    /// <summary>
    /// Requirements occupy 259 to 299 and documents 300 to 344, largely in the same order. Many
    /// requirement commands therefore have a document twin; for example, SeeRequirementHistoryTab
    /// is 279 and SeeDocumentHistoryTab is 321.
    /// </summary>
    NumberRequirements = 259,
    RenumberRequirements = 260,
    AddRequirements = 261,
    ViewRequirements = 262,
    EditRequirements = 263,
    DeleteRequirements = 264,
    DuplicateRequirements = 265,
    EditClosedRequirements = 266,
    EditLockedRequirements = 267,

    EditRequirementOwnHistoricalActions = 268,
    EditRequirementOthersHistoricalActions = 269,
    DeleteRequirementHistoricalActions = 270,

    SeeRequirementDetailTab = 271,
    SeeRequirementWorkflowTab = 272,
    SeeRequirementVersionsTab = 273,
    SeeRequirementDocumentsTab = 274,
    SeeRequirementRelationshipsTab = 275,
    SeeRequirementFilesTab = 276,
    SeeRequirementEmailTab = 277,
    SeeRequirementFoldersTab = 278,
    SeeRequirementHistoryTab = 279,

    AddRequirementAttachment = 280,
    RemoveRequirementAttachment = 281,
    ViewExtractRequirementAttachment = 282,

    RequirementBulkFieldChange = 283,
    RequirementOverrideWorkflow = 284,

    PerformSourceControlActionRequirements = 285,
    SendTrackedRequirementEmail = 286,
    ReplyToRequirementEmail = 287,
    ViewRequirementEmail = 288,
    DeleteRequirementEmail = 289,

    /// <summary>
    /// Deperecated290 and Deprecated332 hold the same place in the requirement and document lists.
    /// Each comes directly before the ViewAllReviewEvents and ViewSecGrpReviewEvents pair, which is
    /// 291 and 292 here and 333 and 334 for documents.
    /// </summary>
    Deperecated290 = 290,
    ViewAllReviewEventsRequirements = 291,
    ViewSecGrpReviewEventsRequirements = 292,

    MakeSuspectRequirements = 293,
    ClearSuspectRequirements = 294,
    ViewSuspectInfoRequirements = 295,
    EditRequirementsAssignedToAnyone = 296,
    AddRequirementEventAttachments = 297,
    RemoveRequirementEventAttachments = 298,
    ViewExtractRequirementEventAttachments = 299,

    NumberDocuments = 300,
    RenumberDocuments = 301,
    AddDocuments = 302,
    ViewDocuments = 303,
    EditDocuments = 304,
    DeleteDocuments = 305,
    DuplicateDocuments = 306,
    CreateDocumentSnapshot = 307,
    ViewDocumentSnapshot = 308,
    EditClosedDocuments = 309,
    EditLockedDocuments = 310,
    EditDocumentOwnHistoricalActions = 311,
    EditDocumentOthersHistoricalActions = 312,
    DeleteDocumentHistoricalActions = 313,
    SeeDocumentDetailTab = 314,
    SeeDocumentWorkflowTab = 315,
    SeeDocumentSnapshotsTab = 316,
    SeeDocumentRelationshipsTab = 317,
    SeeDocumentFilesTab = 318,
    SeeDocumentEmailTab = 319,
    SeeDocumentFoldersTab = 320,
    SeeDocumentHistoryTab = 321,
    AddDocumentAttachment = 322,
    RemoveDocumentAttachment = 323,
    ViewExtractDocumentAttachment = 324,
    DocumentBulkFieldChange = 325,
    DocumentOverrideWorkflow = 326,
    PerformSourceControlActionDocuments = 327,
    SendTrackedDocumentEmail = 328,
    ReplyToDocumentEmail = 329,
    ViewDocumentEmail = 330,
    DeleteDocumentEmail = 331,
    Deprecated332 = 332,
    ViewAllReviewEventsDocuments = 333,
    ViewSecGrpReviewEventsDocuments = 334,
    MoveRequirementsInDocuments = 335,
    DeleteRequirementsFromDocuments = 336,
    AddRequirementsToDocuments = 337,
    MakeSuspectDocuments = 338,
    ClearSuspectDocuments = 339,
    ViewSuspectInfoDocuments = 340,
    EditDocumentsAssignedToAnyone = 341,
    AddDocumentEventAttachments = 342,
    RemoveDocumentEventAttachments = 343,
    ViewExtractDocumentEventAttachments = 344,

    ConfigureRequirementTypes = 345,
    /// <summary>
    /// Suspect commands come in Make, Clear and ViewSuspectInfo triples. Requirements use 293 to
    /// 295 and documents 338 to 340. Defects, test cases and test runs start at 346, 349 and 352,
    /// each triple three above the last.
    /// </summary>
    MakeSuspectDefects = 346,
    ClearSuspectDefects = 347,
    ViewSuspectInfoDefects = 348,
    MakeSuspectTestCases = 349,
    ClearSuspectTestCases = 350,
    ViewSuspectInfoTestCases = 351,
    MakeSuspectTestRuns = 352,
    ClearSuspectTestRuns = 353,
    ViewSuspectInfoTestRuns = 354,

    CanImportWordDocument = 355,
    CanExportWordDocument = 356,
    EditRequirementWorkflow = 357,
    EditDocumentWorkflow = 358,
    DeleteHistoricalRequirementInfo = 359,
    DeleteHistoricalDocumentInfo = 360,
    SeeRequirementAttachmentsTab = 361,
    SeeRequirementSourceCodeTab = 362,
    SeeDocumentAttachmentsTab = 363,
    SeeDocumentSourceCodeTab = 364,
    MakeRequirementsCurrent = 365,
    ChangeRequirementType = 366,
    ShareFolderWithGroups = 367,
    SeeAllPublicFolders = 368,
    ConfigureFolderTypes = 369,
    /// <summary>
    /// The numbers jump from 369 to 375, so 370 to 374 have no name. Enum.IsDefined is false for
    /// them, yet a cast such as (CTTCommandSecurity)372 still compiles and its ToString returns
    /// "372".
    /// </summary>
    ConfigItemMappingRules = 375,
    ListWinEditInPlace = 376,
    RankFolderItems = 377,
    /// <summary>
    /// The diagram tab commands (378 to 382) and the entire-diagram commands (383 to 387) both list
    /// defect, test case, test run, requirement and document in that order. Each entire-diagram
    /// value is therefore its tab value plus 5, such as 380 and 385 for test runs.
    /// </summary>
    SeeWorkflowDiagramTab = 378,
    SeeTestCaseWorkflowDiagramTab = 379,
    SeeTestRunWorkflowDiagramTab = 380,
    SeeRequirementWorkflowDiagramTab = 381,
    SeeDocumentWorkflowDiagramTab = 382,
    SeeEntireWorkflowDiagram = 383,
    SeeTestCaseEntireWorkflowDiagram = 384,
    SeeTestRunEntireWorkflowDiagram = 385,
    SeeRequirementEntireWorkflowDiagram = 386,
    SeeDocumentEntireWorkflowDiagram = 387,
    RunProjectConfigReport = 388,

    ViewDashboard = 389,
    ConfigureDashboardWidgets = 390,
    ConfigureFieldValueFormats = 391,
    ConfigureSourceControlProviders = 392,
    ConfigureListValues = 393,
    ConfigureTaskBoards = 394,

    /// <summary>
    /// The EditLocked commands for requirements and documents are 267 and 310. The ones for test
    /// runs, defects and test cases are here at 396 to 398, in that order, so defects do not come
    /// first.
    /// </summary>
    ReqIFImport = 395,
    EditLockedTestRuns = 396,
    EditLockedDefects = 397,
    EditLockedTestCases = 398,

    ConfigureDashboardTabs = 399,
    ConfigureDocumentExportTemplates = 400,
    /// <summary>
    /// External integration commands come in See and WorkWith pairs for each item kind: defects at
    /// 402 and 403, then test cases, test runs, requirements and documents. A kind's WorkWith value
    /// is always its See value plus 1.
    /// </summary>
    ConfigureExternalIntegration = 401,
    SeeDefectExternalIntegrationItemTabs = 402,
    WorkWithDefectExternalIntegrationItems = 403,
    SeeTestCaseExternalIntegrationItemTabs = 404,
    WorkWithTestCaseExternalIntegrationItems = 405,
    SeeTestRunExternalIntegrationItemTabs = 406,
    WorkWithTestRunExternalIntegrationItems = 407,
    SeeRequirementExternalIntegrationItemTabs = 408,
    WorkWithRequirementExternalIntegrationItems = 409,
    SeeDocumentExternalIntegrationItemTabs = 410,
    WorkWithDocumentExternalIntegrationItems = 411,
    CanViewWorkbook = 412,
    ShareViews = 413,
    ManageOtherUsersViews = 414,
    SetDefaultViewsForSecurityGroups = 415,
    ManageUsersWatchingItems = 416,
    ManageAllFoldersRegardlessOfPermissions = 417,
    /// <summary>
    /// Baselines follow the Add, View, Edit, Delete order again at 418 to 421.
    /// </summary>
    AddBaselines = 418,
    ViewBaselines = 419,
    EditBaselines = 420,
    DeleteBaselines = 421,
    ConfigureAutomatedTestingFrameworks = 422,
    AddAutomationSuites = 423,
    ViewAutomationSuites = 424,
    EditAutomationSuites = 425,
    RunAutomatedTests = 426,
    SubmitAutomatedTestResults = 427,
    AssociateTestCasesWithTestResults = 428,
    DeleteAutomationBuilds = 429,
    ConfigureWebhookRules = 430,
    ConfigureWebhookRecipients = 431,
    ProtectUnprotectAutomationBuilds = 432,
    BreakLinksDeleteAutomationBuilds = 433,
    ConfigureDocumentTestCoverage = 434,
    ConfigureFieldLayouts = 435,
    ConfigureTags = 436,

    /// <summary>
    /// LastCommand, at 437, is one past ConfigureTags at 436, the highest named command, so it
    /// names no command itself. A new member given 437 would become its alias, just as AddDefect is
    /// FirstCommand's. A range check of value &lt; LastCommand would leave that new member out.
    /// </summary>
    LastCommand = 437,
};
