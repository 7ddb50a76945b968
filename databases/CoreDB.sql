-- CoreDB: the MelnoLia device-management database (units, packages, uplink tasks, parameters,
-- profiles and adaptors).

CREATE TABLE dbo.DeviceVersions (
    DeviceVersionID smallint NOT NULL PRIMARY KEY,
    Name varchar(50) NOT NULL,
    Retired bit NOT NULL DEFAULT (0),
    LatestGAPackageID int NULL
)
GO
INSERT INTO dbo.DeviceVersions (DeviceVersionID, Name, Retired) VALUES (500, 'V5', 0), (600, 'V6', 0)
GO

-- A package's availability type may only rise: Alpha < Beta < GA
CREATE TABLE dbo.AvailabilityTypes (
    AvailabilityTypeID int NOT NULL PRIMARY KEY,
    Name varchar(50) NOT NULL
)
GO
INSERT INTO dbo.AvailabilityTypes (AvailabilityTypeID, Name) VALUES (1, 'Alpha'), (2, 'Beta'), (3, 'GA')
GO

CREATE TABLE dbo.Packages (
    PackageID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Version int NOT NULL UNIQUE,
    CreationTime smalldatetime NOT NULL,
    ModificationTime smalldatetime NOT NULL,
    Description varchar(1000) NULL,
    AvailabilityTypeID int NOT NULL REFERENCES dbo.AvailabilityTypes (AvailabilityTypeID),
    Retired bit NOT NULL DEFAULT (0),
    RestartTimeout int NULL
)
GO

CREATE TABLE dbo.PackageModules (
    ModuleID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PackageID int NOT NULL REFERENCES dbo.Packages (PackageID),
    Name varchar(100) NOT NULL,
    Version int NOT NULL,
    FileName varchar(256) NOT NULL,
    FileContent varbinary(max) NOT NULL,
    DevicePath varchar(256) NOT NULL
)
GO

CREATE TABLE dbo.PackageSupportsDeviceVersions (
    PackageID int NOT NULL REFERENCES dbo.Packages (PackageID),
    DeviceVersionID smallint NOT NULL REFERENCES dbo.DeviceVersions (DeviceVersionID),
    PRIMARY KEY (PackageID, DeviceVersionID)
)
GO

CREATE TABLE dbo.Units (
    U_Id varchar(10) NOT NULL PRIMARY KEY,
    U_Version smallint NOT NULL,
    U_Active bit NOT NULL,
    U_IsBlocked bit NOT NULL DEFAULT (0),
    Prm_Dsp_Trp bit NULL,
    Prm_Dsp_Vcl bit NULL,
    Prm_Dsp_Event bit NULL,
    IMEI varchar(17) NULL,
    IMEIMD5 varbinary(16) NULL,
    IMSI varchar(20) NULL,
    UnitSerial varchar(10) NULL,
    SoftwareVersion int NULL,
    UnitEnrollmentTime datetime NULL,
    UnitRegistrationTime datetime NULL
)
GO

CREATE UNIQUE INDEX IX_Units_IMEI ON dbo.Units (IMEI) WHERE IMEI IS NOT NULL
GO

CREATE SYNONYM dbo.vsynUnits FOR dbo.Units
GO

-- Devices: a unit with its device version (500, 600) and the software version it reported
CREATE VIEW dbo.vDevices AS
SELECT U_Id AS ID, U_Version AS Version, U_Active AS IsActive, U_IsBlocked AS IsBlocked, IMEI, IMEIMD5, IMSI,
       UnitSerial AS SerialNumber, UnitEnrollmentTime AS EnrollmentTime, UnitRegistrationTime AS RegistrationTime,
       SoftwareVersion
FROM dbo.Units
GO

-- Status: 0 not handled, 1 in progress, 2 completed, 3 failed, 4 cancelled
CREATE TABLE dbo.UplinkTasks (
    TaskId uniqueidentifier NOT NULL PRIMARY KEY,
    UnitId int NOT NULL,
    TaskType smallint NOT NULL,
    Status smallint NOT NULL,
    StatusChangeTime datetime NOT NULL,
    Data varbinary(max) NULL,
    TotalPackets smallint NOT NULL DEFAULT (0),
    PacketsCompleted smallint NOT NULL DEFAULT (0),
    RetryCounter int NOT NULL DEFAULT (0),
    RetryDelayed bit NOT NULL DEFAULT (0),
    TimeoutSec smallint NULL,
    TxCount int NULL,
    LatestTxTime datetime NULL,
    FirstTxTime datetime NULL,
    NextTxTime datetime NULL
)
GO

CREATE TYPE dbo.TableTypeUpdateTaskStatus AS TABLE (
    TaskID uniqueidentifier NULL,
    TaskStatus smallint NULL,
    TotalPackets smallint NULL,
    PacketsCompleted smallint NULL,
    RetryCounter int NULL,
    RetryDelayed bit NULL,
    TimeoutSec smallint NULL,
    TxCount int NULL,
    LatestTxTime datetime NULL,
    FirstTxTime datetime NULL,
    NextTxTime datetime NULL
)
GO

-- The last value each unit reported for a parameter
CREATE TABLE dbo.DeviceParameters (
    DeviceID int NOT NULL,
    ParameterName varchar(50) NOT NULL,
    ParameterValue varchar(50) NULL,
    ReceiveTime datetime NULL,
    PRIMARY KEY (DeviceID, ParameterName)
)
GO

CREATE TABLE dbo.Profiles (
    ProfileID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    ProfileName varchar(255) NOT NULL,
    ProfileData xml NOT NULL,
    DataChecksum int NULL,
    ProfileNumber int NOT NULL,
    ProfileVersion int NOT NULL,
    HWVersion tinyint NOT NULL,
    Active bit NOT NULL,
    UNIQUE (ProfileNumber, ProfileVersion, HWVersion)
)
GO

CREATE TABLE dbo.Adaptors (
    AdaptorID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AdaptorName nvarchar(50) NOT NULL UNIQUE,
    QueueName nvarchar(50) NULL
)
GO

CREATE TABLE dbo.AdaptorUnits (
    AdaptorID int NOT NULL,
    UnitID int NOT NULL,
    PRIMARY KEY (AdaptorID, UnitID)
)
GO

CREATE PROCEDURE dbo.spCheckIfUnitExists @ClientCertificateId varchar(30), @RequestID uniqueidentifier, @UnitID int
AS
BEGIN
    SET NOCOUNT ON
    IF EXISTS (SELECT 1 FROM dbo.Units WHERE U_Id = CAST(@UnitID AS varchar(10)))
    BEGIN
        SELECT CAST(1 AS bit) AS IsUnitExsits
        RETURN 1
    END
    SELECT CAST(0 AS bit) AS IsUnitExsits
    RETURN 0
END
GO

CREATE PROCEDURE dbo.spDMLGetTaskStatus @TaskId uniqueidentifier, @ClientCertificateId varchar(100), @RequestID uniqueidentifier
AS
    SELECT Status, StatusChangeTime,
           CAST(CASE WHEN TotalPackets > 0 THEN 100.0 * PacketsCompleted / TotalPackets ELSE 0 END AS decimal(16,7)) AS PrecetageDone
    FROM dbo.UplinkTasks WHERE TaskId = @TaskId
GO

-- @UnitId 0 lists every unit's tasks; @TaskStatus 0 all tasks, 1 the active ones (not handled or in progress)
CREATE PROCEDURE dbo.spDMLGetTasks @UnitId int, @TaskStatus int, @ClientCertificateId varchar(100), @RequestID uniqueidentifier
AS
    SELECT TaskId, TaskType, UnitId, Status, StatusChangeTime, Data, PacketsCompleted
    FROM dbo.UplinkTasks
    WHERE (@UnitId = 0 OR UnitId = @UnitId) AND (@TaskStatus = 0 OR Status IN (0, 1))
    ORDER BY StatusChangeTime
GO

-- Changes only active tasks (not handled or in progress); answers each input task's old status and whether it changed
CREATE PROCEDURE dbo.spDMLUpdateTask @InputTableUpdateVal dbo.TableTypeUpdateTaskStatus READONLY, @ClientCertificateId varchar(100), @RequestID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    SELECT i.TaskID, CAST(CASE WHEN t.TaskId IS NULL THEN 0 ELSE 1 END AS bit) AS IsTaskExists,
           CAST(ISNULL(t.Status, 0) AS tinyint) AS OldTaskStatus,
           CAST(CASE WHEN t.Status IN (0, 1) THEN 1 ELSE 0 END AS bit) AS IsChange, ISNULL(t.UnitId, 0) AS UnitID
    FROM @InputTableUpdateVal i LEFT JOIN dbo.UplinkTasks t ON t.TaskId = i.TaskID
    UPDATE dbo.UplinkTasks
    SET Status = ISNULL((SELECT i.TaskStatus FROM @InputTableUpdateVal i WHERE i.TaskID = UplinkTasks.TaskId), Status),
        TotalPackets = ISNULL((SELECT i.TotalPackets FROM @InputTableUpdateVal i WHERE i.TaskID = UplinkTasks.TaskId), TotalPackets),
        PacketsCompleted = ISNULL((SELECT i.PacketsCompleted FROM @InputTableUpdateVal i WHERE i.TaskID = UplinkTasks.TaskId), PacketsCompleted),
        RetryCounter = ISNULL((SELECT i.RetryCounter FROM @InputTableUpdateVal i WHERE i.TaskID = UplinkTasks.TaskId), RetryCounter),
        StatusChangeTime = GETDATE()
    WHERE Status IN (0, 1) AND TaskId IN (SELECT TaskID FROM @InputTableUpdateVal)
END
GO

CREATE PROCEDURE dbo.spOTAGetParamVal @ClientCertificateId varchar(30), @RequestID uniqueidentifier, @UnitID int, @ParameterName varchar(50)
AS
    SELECT ParameterValue AS Parameter_Value, ReceiveTime AS Time_Stamp
    FROM dbo.DeviceParameters WHERE DeviceID = @UnitID AND ParameterName = @ParameterName
GO

-- @Active 0 lists every profile, 1 the active ones
CREATE PROCEDURE dbo.spDMLGetProfilesList @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @Active int
AS
    SELECT ProfileID, ProfileName, CAST(CONCAT(ProfileNumber, '.', ProfileVersion, '.', HWVersion) AS varchar(62)) AS ProfileVersionParameter, Active
    FROM dbo.Profiles WHERE @Active = 0 OR Active = 1
    ORDER BY ProfileID
GO

CREATE PROCEDURE dbo.spDMLRegisterProfile @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @ProfileName varchar(100),
    @ProfileData xml, @DataChecksum int, @ProfileNumber int, @ProfileVersion int, @Active bit, @HWVersion tinyint
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.Profiles (ProfileName, ProfileData, DataChecksum, ProfileNumber, ProfileVersion, HWVersion, Active)
    VALUES (@ProfileName, @ProfileData, @DataChecksum, @ProfileNumber, @ProfileVersion, @HWVersion, @Active)
    SELECT CAST(SCOPE_IDENTITY() AS decimal(38,0)) AS ProfileID
END
GO

CREATE PROCEDURE dbo.spDMLGetProfileData @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @ProfileID int
AS
    SELECT ProfileID, ProfileName, CAST(CONCAT(ProfileNumber, '.', ProfileVersion, '.', HWVersion) AS varchar(62)) AS ProfileVersionParameter, ProfileData
    FROM dbo.Profiles WHERE ProfileID = @ProfileID
GO

-- Both answer 0, or 1 for an unknown profile
CREATE PROCEDURE dbo.spDMLProfileActivate @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @ProfileID int
AS
BEGIN
    UPDATE dbo.Profiles SET Active = 1 WHERE ProfileID = @ProfileID
    IF @@ROWCOUNT = 0
        RETURN 1
    RETURN 0
END
GO

CREATE PROCEDURE dbo.spDMLProfileDeactivate @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @ProfileID int
AS
BEGIN
    UPDATE dbo.Profiles SET Active = 0 WHERE ProfileID = @ProfileID
    IF @@ROWCOUNT = 0
        RETURN 1
    RETURN 0
END
GO

CREATE PROCEDURE dbo.spDMLRegisterUnitToAdaptor @UnitID int, @AdaptorName nvarchar(50), @ClientCertificateId varchar(30), @RequestID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @AdaptorID int, @UnitExists bit, @Registered bit
    SELECT @AdaptorID = AdaptorID FROM dbo.Adaptors WHERE AdaptorName = @AdaptorName
    SET @UnitExists = CASE WHEN EXISTS (SELECT 1 FROM dbo.Units WHERE U_Id = CAST(@UnitID AS varchar(10))) THEN 1 ELSE 0 END
    SET @Registered = CASE WHEN EXISTS (SELECT 1 FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID AND UnitID = @UnitID) THEN 1 ELSE 0 END
    IF @UnitExists = 1 AND @AdaptorID IS NOT NULL AND @Registered = 0
        INSERT INTO dbo.AdaptorUnits (AdaptorID, UnitID) VALUES (@AdaptorID, @UnitID)
    SELECT @UnitExists AS IsUnitExsits, CAST(CASE WHEN @AdaptorID IS NULL THEN 0 ELSE 1 END AS bit) AS IsAdaptorsExsits,
           @Registered AS IsRegisterUnitToAdaptorExsits
END
GO

CREATE PROCEDURE dbo.spDMLDeRegisterUnitToAdaptor @UnitID int, @AdaptorName nvarchar(50), @ClientCertificateId varchar(30), @RequestID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @AdaptorID int, @UnitExists bit, @Registered bit
    SELECT @AdaptorID = AdaptorID FROM dbo.Adaptors WHERE AdaptorName = @AdaptorName
    SET @UnitExists = CASE WHEN EXISTS (SELECT 1 FROM dbo.Units WHERE U_Id = CAST(@UnitID AS varchar(10))) THEN 1 ELSE 0 END
    SET @Registered = CASE WHEN EXISTS (SELECT 1 FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID AND UnitID = @UnitID) THEN 1 ELSE 0 END
    IF @Registered = 1
        DELETE FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID AND UnitID = @UnitID
    SELECT @UnitExists AS IsUnitExsits, CAST(CASE WHEN @AdaptorID IS NULL THEN 0 ELSE 1 END AS bit) AS IsAdaptorsExsits,
           @Registered AS IsRegisterUnitToAdaptorExsits
END
GO

-- One row per unit of <UnitsList><Unit UnitID="5"/>...</UnitsList> with its error (an AdaptorRegistration.AdaptorError
-- name, NULL for success); RETURN 1 for an unknown adaptor
CREATE PROCEDURE dbo.spDMLRegisterUnitsListToAdaptor @AdaptorName nvarchar(50), @XmlUnits xml, @ClientCertificateId varchar(100), @RequestID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @AdaptorID int
    SELECT @AdaptorID = AdaptorID FROM dbo.Adaptors WHERE AdaptorName = @AdaptorName
    IF @AdaptorID IS NULL
        RETURN 1
    DECLARE @Units TABLE (UnitId int NOT NULL, Error nvarchar(100) NULL)
    INSERT INTO @Units (UnitId) SELECT u.c.value('@UnitID', 'int') FROM @XmlUnits.nodes('/UnitsList/Unit') AS u(c)
    UPDATE @Units SET Error = 'NoSuchUnitID' WHERE CAST(UnitId AS varchar(10)) NOT IN (SELECT U_Id FROM dbo.Units)
    UPDATE @Units SET Error = 'UnitAdaptorConnectionExists'
    WHERE Error IS NULL AND UnitId IN (SELECT UnitID FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID)
    INSERT INTO dbo.AdaptorUnits (AdaptorID, UnitID) SELECT @AdaptorID, UnitId FROM @Units WHERE Error IS NULL
    SELECT UnitId, Error FROM @Units
    RETURN 0
END
GO

CREATE PROCEDURE dbo.spDMLDeRegisterUnitsListToAdaptor @AdaptorName nvarchar(50), @XmlUnits xml, @ClientCertificateId varchar(100), @RequestID uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON
    DECLARE @AdaptorID int
    SELECT @AdaptorID = AdaptorID FROM dbo.Adaptors WHERE AdaptorName = @AdaptorName
    IF @AdaptorID IS NULL
        RETURN 1
    DECLARE @Units TABLE (UnitId int NOT NULL, Error nvarchar(100) NULL)
    INSERT INTO @Units (UnitId) SELECT u.c.value('@UnitID', 'int') FROM @XmlUnits.nodes('/UnitsList/Unit') AS u(c)
    UPDATE @Units SET Error = 'NoSuchUnitID' WHERE CAST(UnitId AS varchar(10)) NOT IN (SELECT U_Id FROM dbo.Units)
    UPDATE @Units SET Error = 'NoSuchUnitAdaptorConnection'
    WHERE Error IS NULL AND UnitId NOT IN (SELECT UnitID FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID)
    DELETE FROM dbo.AdaptorUnits WHERE AdaptorID = @AdaptorID AND UnitID IN (SELECT UnitId FROM @Units WHERE Error IS NULL)
    SELECT UnitId, Error FROM @Units
    RETURN 0
END
GO

CREATE PROCEDURE dbo.spDMLGetAdaptors @ClientCertificateId varchar(30), @RequestID uniqueidentifier
AS
    SELECT AdaptorID, AdaptorName, QueueName FROM dbo.Adaptors ORDER BY AdaptorID
GO

-- A unit reporting in: records its IMSI, serial number and software version by its IMEI hash; answers its unit id, 0 when unknown
CREATE PROCEDURE dbo.spDMLRegisterUnitIMEI @ClientCertificateId varchar(100), @RequestID uniqueidentifier, @IMEIMD5 varbinary(16),
    @SerialNumber varchar(10), @IMSI varchar(20), @SoftwareVersion int
AS
BEGIN
    DECLARE @UnitId varchar(10)
    SELECT @UnitId = U_Id FROM dbo.Units WHERE IMEIMD5 = @IMEIMD5
    IF @UnitId IS NULL
        RETURN 0
    UPDATE dbo.Units
    SET IMSI = @IMSI, UnitSerial = ISNULL(@SerialNumber, UnitSerial), SoftwareVersion = @SoftwareVersion, UnitRegistrationTime = GETDATE()
    WHERE U_Id = @UnitId
    RETURN CAST(@UnitId AS int)
END
GO

-- The first of @AmmountOfUnits consecutive unused unit ids, none below @MinimumId
CREATE PROCEDURE dbo.SpDMLUnitIdGenerator @AmmountOfUnits int, @MinimumId int
AS
BEGIN
    DECLARE @Next int
    SELECT @Next = MAX(CAST(U_Id AS int)) + 1 FROM dbo.Units WHERE CAST(U_Id AS int) >= @MinimumId
    RETURN ISNULL(@Next, @MinimumId)
END
GO
