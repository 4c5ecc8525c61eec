namespace TELTATRO.CloudKit.Domain.Builds
{
    /// <summary>
    ///     Output target type class
    /// </summary>
    public class OutputTargetType : Entity
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the output type.
        /// </summary>
        public OutputType OutputType { get; set; }

        /// <summary>
        ///     Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     Gets or sets the alias.
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        ///     Gets or sets the start up page file name format.
        /// </summary>
        public string StartUpPageFilenameFormat { get; set; }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the output type is supported.
        /// </summary>
        public bool IsSupported { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether the output is CHM.
        /// </summary>
        public bool IsCHM { get; set; }

        #endregion
    }
}

namespace TELTATRO.CloudKit.Domain
{
    #region || Using ||

    using System.ComponentModel;

    #endregion

    /// <summary>
    ///     Enumeration containing the types of output.
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// The DITA output type.
        /// </summary>
        [Description("DITA")]
        DITA = 0,

        /// <summary>
        /// The DotNet Help output type.
        /// </summary>
        [Description("DotNet Help")]
        DotNetHelp = 1,

        /// <summary>
        /// The Frame Maker output type.
        /// </summary>
        [Description("FrameMaker")]
        FrameMaker = 2,

        /// <summary>
        /// The HTML Help output type.
        /// </summary>
        [Description("HTML Help")]
        HtmlHelp = 3,

        /// <summary>
        /// The PDF output type.
        /// </summary>
        [Description("PDF")]
        PDF = 4,

        /// <summary>
        /// The Web Help output type.
        /// </summary>
        [Description("WebHelp")]
        WebHelp = 5,

        /// <summary>
        /// The Web Help2 output type.
        /// </summary>
        [Description("HTML5")]
        WebHelp2 = 6,

        /// <summary>
        /// The Web Help Air output type.
        /// </summary>
        [Description("WebHelp AIR")]
        WebHelpAir = 7,

        /// <summary>
        /// The Web Help Mobile output type.
        /// </summary>
        [Description("WebHelp Mobile")]
        WebHelpMobile = 8,

        /// <summary>
        /// The Web Help Plus output type.
        /// </summary>
        [Description("WebHelp Plus")]
        WebHelpPlus = 9,

        /// <summary>
        /// The MS Word output type.
        /// </summary>
        [Description("Word")]
        MsWord = 10,

        /// <summary>
        /// The XHTML Book output type.
        /// </summary>
        [Description("XHTML Book")]
        HTML = 11,

        /// <summary>
        /// The XPS output type.
        /// </summary>
        [Description("XPS")]
        XPS = 12,

        /// <summary>
        /// The EPUB output type.
        /// </summary>
        [Description("EPUB")]
        EPUB = 13,

        /// <summary>
        /// The Eclipse Help output type.
        /// </summary>
        [Description("Eclipse Help")]
        EclipseHelp = 14
    }

    ///<summary>
    /// Output targe type extensions.
    ///</summary>
    public struct OutputTypeExtensions
    {
        /// <summary>
        /// The HTML output extension.
        /// </summary>
        public const string HTML = ".mcbook";

        /// <summary>
        /// DotNet Help output extension.
        /// </summary>
        public const string DotNetHelp = @"cb.mchelp";

        /// <summary>
        /// MS Word output extension.
        /// </summary>
        public const string MsWord = ".doc";

        /// <summary>
        /// The XPS output extension
        /// </summary>
        public const string XPS = ".xps";

        /// <summary>
        /// The PDF output extension
        /// </summary>
        public const string PDF = ".pdf";

        /// <summary>
        /// The EPUB output extension
        /// </summary>
        public const string EPUB = ".epub";

        /// <summary>
        /// The HTML Help output extension.
        /// </summary>
        public const string HtmlHelp = ".chm";

        /// <summary>
        /// FrameMaker output extension.
        /// </summary>
        public const string FrameMaker = @"";

        /// <summary>
        /// WebHelp AIR output extension.
        /// </summary>
        public const string WebHelpAir = "";

        /// <summary>
        /// The Eclipse Help output extension.
        /// </summary>
        public const string EclipseHelp = "";

        /// <summary>
        /// The DITA output extension
        /// </summary>
        public const string DITA = ".ditamap";

        /// <summary>
        /// WebHelp output extension.
        /// </summary>
        public const string WebHelp = "Default.htm";

        /// <summary>
        /// WebHelp2 output extension.
        /// </summary>
        public const string WebHelp2 = "Default.htm";

        /// <summary>
        /// WebHelp Mobile output extension.
        /// </summary>
        public const string WebHelpMobile = "Default.htm";

        /// <summary>
        /// WebHelp Plus output extension.
        /// </summary>
        public const string WebHelpPlus = "Default.htm";
    }

    /// <summary>
    ///     Enumeration containing the build result codes.
    /// </summary>
    public enum BuildCode
    {
        /// <summary>
        /// No errors. The build successfully completed.
        /// </summary>
        Success = 0,

        /// <summary>
        /// There was an error building the target.
        /// </summary>
        BuildTargetFailed = 1,

        /// <summary>
        /// The target was built, but there was an error during publishing.
        /// </summary>
        PublishTargetFailed = 2,

        /// <summary>
        /// The build completed, but there were warnings or messages.
        /// </summary>
        CompletedWithWarnings = 3,

        /// <summary>
        /// The build completed, but there were compiler errors.
        /// </summary>
        CompilerReportedErrors = 4,

        /// <summary>
        /// The build completed, but there was an error importing files.
        /// </summary>
        FailedImportFiles = 5,

        /// <summary>
        /// The build completed, but there was an error loading a file. This can occur as a result of
        ///  missing proprietary fonts at the time of build.
        /// </summary>
        FailedFileLoad = 6,

        /// <summary>
        /// The build completed, but there was a missed linked file.
        /// </summary>
        MissingLinkedFile = 7,

        /// <summary>
        /// The build could not execute targets because Flare is unlicensed.
        /// </summary>
        UnlicensedFlare = 2000,

        /// <summary>
        /// The build could not execute targets because Flare is not activated.
        /// </summary>
        FlareNotActivated = 2001,

        /// <summary>
        /// The build could not execute targets because product activation failed.
        /// </summary>
        InvalidActivationCode = 2002,

        /// <summary>
        /// The build could not execute targets because Flare is using an expired license.
        /// </summary>
        LicenseExpired = 2003,

        /// <summary>
        /// The build could not execute targets because Flare is using an expired evaluation license.
        /// </summary>
        EvaluationExpired = 2004,

        /// <summary>
        /// The build could not execute targets because Flare is using an expired trial license.
        /// </summary>
        TrialExpired = 2005,

        /// <summary>
        /// The build could not execute targets because it could not find the Flare project file.
        /// </summary>
        ProjectFileDoesNotExist = 2006,

        /// <summary>
        /// The build could not execute targets because it could not find the batch file name argument.
        /// </summary>
        BatchFileDoesNotExist = 2007,

        /// <summary>
        /// The build could not execute targets because it could not communicate with the
        /// license session manager.
        /// </summary>
        SessionRequestFailed = 2008,

        /// <summary>
        /// The build could not execute targets because the license session terminated at the server.
        /// </summary>
        SessionTimeout = 2009,

        /// <summary>
        /// Target not found.
        /// </summary>
        TargetNotFound = 2010,

        /// <summary>
        /// The build did not publish targets because there are no .flprj files to publish.
        /// </summary>
        MissingExportProjectFiles = 3001,

        /// <summary>
        /// The build did not publish targets because the .flprj file output option is set to
        /// something other than OutputDestinationPath or OutputTemplateFolder.
        /// </summary>
        ExportProjectFileOptionsError = 3002,

        /// <summary>
        /// The build did not execute .flprj export because an error occurred.
        /// </summary>
        ExportProjectFailed = 3003,

        /// <summary>
        /// The build did not execute .flprj export because the output destination name argument is blank.
        /// </summary>
        ExportProjectDestinationNameNotSet = 3004,

        /// <summary>
        /// The build did not execute .flprj export because the output destination path argument is blank.
        /// </summary>
        ExportProjectDestinationPathNotSet = 3005,

        /// <summary>
        /// The build did not execute .flprj export because the output template name argument is blank.
        /// </summary>
        ExportProjectTemplateNameNotSet = 3006,

        /// <summary>
        /// The build did not execute .flprj export because the template folder output template folder argument is blank.
        /// </summary>
        ExportProjectTemplateFolderNotSet = 3007,

        /// <summary>
        /// The build did not execute .flprj export because the target path is blank.
        /// </summary>
        ExportProjectTargetPathNotSet = 3008,

        /// <summary>
        /// The build did not execute .flprj export because the Flare export wizard could not find a target path. Verify that the path exists.
        /// </summary>
        ExportProjectTargetPathNotFound = 3009,

        /// <summary>
        /// The build did not execute .flprj export because the export workflow could not find the conditional expression.
        /// </summary>
        ExportProjectConditionalExpressionNotSet = 3010,

        /// <summary>
        /// The build did not execute .flprj export because the export workflow could not find the file tag expression.
        /// </summary>
        ExportProjectFileTagExpressionNotSet = 3011,

        /// <summary>
        /// The build did not execute .flprj export because there are no selected files to export.
        /// </summary>
        ExportProjectManualSelectionNoFiles = 3012
    }
}

namespace TELTATRO.CloudKit.Domain.Builds.Config
{
    /// <summary>
    ///     Event codes.
    /// </summary>
    public enum BuildEventType
    {
        /// <summary>
        /// IDE event has not been set.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The progress bar is incremented by the indicated value.
        /// </summary>
        IncProgress = 1,

        /// <summary>
        /// Second increment variant, listed between IncProgress and SetProgress. Its number is
        /// fixed at 2, so the set and log codes after it keep their values.
        /// </summary>
        IncProgress2 = 2,

        /// <summary>
        /// The progress bar is set to the indicated value.
        /// </summary>
        SetProgress = 3,

        /// <summary>
        /// Second set variant, fixed at 4. Any code that switches on event type needs a case for
        /// both SetProgress forms.
        /// </summary>
        SetProgress2 = 4,

        /// <summary>
        /// A new item is appended to the log.
        /// </summary>
        Log = 5,

        /// <summary>
        /// Log entry that carries compile status rather than a plain message. The numbering
        /// continues without gaps from 5.
        /// </summary>
        LogCompileStatus = 6,

        /// <summary>
        /// Opening event of a build run, followed by BuildComplete, BuildFailed or BuildCancelled.
        /// </summary>
        BuildStart = 7,

        /// <summary>
        /// Successful end of the build stage.
        /// </summary>
        BuildComplete = 8,

        /// <summary>
        /// Failed end of the build stage.
        /// </summary>
        BuildFailed = 9,

        /// <summary>
        /// Publishing start, which normally follows a build. The publish codes 10 to 12 mirror the
        /// build codes 7 to 9.
        /// </summary>
        PublishStart = 10,

        /// <summary>
        /// Successful end of publishing.
        /// </summary>
        PublishComplete = 11,

        /// <summary>
        /// Failed end of publishing.
        /// </summary>
        PublishFailed = 12,

        /// <summary>
        /// Start of a batch that can hold several targets, each bracketed by TargetStart and
        /// TargetComplete.
        /// </summary>
        BatchBuildStarted = 13,

        /// <summary>
        /// End of the whole batch.
        /// </summary>
        BatchBuildComplete = 14,

        /// <summary>
        /// Start of a single target within a build or batch. BuildNotification.Target and
        /// ParentTarget name it.
        /// </summary>
        TargetStart = 15,

        /// <summary>
        /// End of that target.
        /// </summary>
        TargetComplete = 16,

        /// <summary>
        /// Cancelled build. It is the highest code; a new code belongs after 17 so that existing
        /// numbers keep their meaning.
        /// </summary>
        BuildCancelled = 17
    }

    /// <summary>
    ///     Status.
    /// </summary>
    public enum ProcessStatus
    {
        /// <summary>
        /// MSBuild unknown state.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// MSBuild running a process.
        /// </summary>
        Running = 1,

        /// <summary>
        /// Build has finished.
        /// </summary>
        Finished = 2,

        /// <summary>
        /// Build has been terminated.
        /// </summary>
        Terminated = 3,
    }

    /// <summary>
    ///     An enumeration containing the state of a process.
    /// </summary>
    public enum ProcessState
    {
        /// <summary>
        /// MSBuild unknown state.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// MSBuild indicating a failed build.
        /// </summary>
        Failed = 1,

        /// <summary>
        /// MSBuild indicating a build is in progress.
        /// </summary>
        Building = 2,

        /// <summary>
        /// MSBuild indicating a completed build.
        /// </summary>
        Complete = 3,

        /// <summary>
        /// MSBuild indicating a cancelled build.
        /// </summary>
        Cancelled = 4
    }

    /// <summary>
    ///     Message codes.
    /// </summary>
    public enum BuildNotificationType
    {
        /// <summary>
        /// IDE event has not been set.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Information only.
        /// </summary>
        Message = 1,

        /// <summary>
        /// A warning.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// An error message.
        /// </summary>
        Error = 3,

        /// <summary>
        /// A failed build.
        /// </summary>
        failed = 4
    }

    /// <summary>
    /// An enumeration containing the target for a build notification.
    /// </summary>
    public enum NotificationTarget
    {
        /// <summary>
        /// Default when the target was never set. Zero is also what an uninitialised field holds.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Notice aimed at the progress display. Pairs with the IncProgress and SetProgress event
        /// types.
        /// </summary>
        Progress = 1,
        /// <summary>
        /// Notice aimed at the log. Pairs with the Log and LogCompileStatus event types.
        /// </summary>
        Log = 2,
        /// <summary>
        /// Notice about the build stage as a whole.
        /// </summary>
        Build = 3,
        /// <summary>
        /// Notice about the publish stage.
        /// </summary>
        Publish = 4,
        /// <summary>
        /// Notice about a batch of builds.
        /// </summary>
        BatchBuild = 5,
        /// <summary>
        /// Notice about one target inside a build. The numbering matches the order of the
        /// BuildEventType groups above.
        /// </summary>
        Target = 6
    }
}
