-- The central entities database of SOLRINEX (organisational units, units, drivers, vehicles).
-- The code names it Central_Dev2, SafetyCenter2, "SC2" and MainConnectionString; all point here.

CREATE TABLE dbo.Organizational_Unit (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Parent_Id int NULL,
    Name nvarchar(50) NOT NULL,
    Create_Date smalldatetime NULL,
    Target_Safety_Level int NOT NULL DEFAULT (0),
    In_Vehicle_Display bit NULL,
    Speed_Limit int NOT NULL DEFAULT (0),
    Speed_Limit_Audio_Alert int NULL,
    Speed_Limit_Early_Threshold int NULL,
    Speed_Limit_Early_Audio_Alert int NULL,
    Speed_Limit_Early_Visual_Alert bit NULL,
    Logo image NULL,
    Auto_Associate_Uindentified_Trips int NULL,
    Reset_Timer_Interval int NULL,
    Unidentified_Trip_Alert bit NULL,
    Active bit NULL,
    Region_id int NULL,
    Measurement_Units tinyint NOT NULL DEFAULT (0),
    Is_Vehicle_Label_Required bit NULL,
    Is_Registration_Plate_Required bit NULL,
    Is_VIN_Required bit NULL,
    EnableOverridePolicy bit NOT NULL DEFAULT (0),
    EnableOverridePreference bit NOT NULL DEFAULT (0),
    EmailRouting bit NULL,
    Define_Recipient int NULL,
    Other nvarchar(50) NULL,
    SendToAM bit NULL,
    Rest_Day tinyint NULL,
    Root_OU int NULL,
    retain_driver_key_Timeout int NULL,
    IfAmLockPolicy bit NOT NULL DEFAULT (0),
    IfAMLockPreference bit NOT NULL DEFAULT (0),
    StatusType int NULL,
    IsBlocked bit NOT NULL DEFAULT (0),
    IsTopLevel bit NULL,
    CompanyName varchar(50) NULL,
    Greeting varchar(50) NULL,
    OUPath varchar(1000) NULL
)
GO

CREATE TABLE dbo.Units (
    U_Id varchar(10) NOT NULL PRIMARY KEY,
    U_Version smallint NOT NULL,
    U_Active bit NOT NULL,
    U_IsBlocked bit NOT NULL DEFAULT (0),
    Prm_Dsp_Trp bit NULL,
    Prm_Dsp_Vcl bit NULL,
    Prm_Dsp_Event bit NULL
)
GO

-- Drivers
CREATE TABLE dbo.Users (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OU_Id int NULL,
    Name nvarchar(50) NOT NULL
)
GO

CREATE TABLE dbo.Vehicle_types (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Make varchar(255) NULL,
    Model varchar(255) NULL,
    Year int NULL
)
GO

CREATE TABLE dbo.Vehicles (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    OU_Id int NOT NULL,
    Name varchar(50) NULL,
    Safety_Rank float NULL,
    Unit_Id varchar(10) NULL,
    Active bit NULL,
    Default_Driver_Id int NULL,
    Monitor bit NULL,
    Registration_Plate varchar(55) NULL,
    Vin varchar(55) NULL,
    Identification_key bit NULL,
    Installation_Milage int NULL,
    Accumulating_Milage int NULL,
    Vehicle_Type_Id int NULL,
    Start_Date datetime NULL,
    Tree_Version int NULL,
    Tree_Description varchar(255) NULL,
    AllocationDate datetime NULL,
    retain_driver_key_enable bit NULL,
    Last_Driver_Key varchar(50) NULL,
    Speed_Limit int NULL,
    VehiclePereference int NOT NULL DEFAULT (0)
)
GO

-- Driving data: the trips driven by a vehicle
CREATE TABLE dbo.Trips (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Vehicle_Id int NOT NULL,
    Driver_Id int NULL,
    Start_Time datetime NULL
)
GO

-- Dallas keys (driver identification keys) kept in an OU and associated with a vehicle
CREATE TABLE dbo.Dallas_Keys (
    Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Key_Code varchar(50) NOT NULL,
    OU_Id int NULL,
    Vehicle_Id int NULL,
    Driver_Id int NULL
)
GO

-- The rows of spVehicle: a vehicle with its type's make, model and year
CREATE VIEW dbo.spVehicles AS
SELECT v.Id, v.OU_Id, v.Name, v.Safety_Rank, v.Unit_Id, v.Active, v.Default_Driver_Id, v.Monitor,
       v.Registration_Plate, v.Vin, v.Identification_key, v.Installation_Milage, v.Accumulating_Milage,
       v.Vehicle_Type_Id, v.Start_Date, v.Tree_Version, t.Make, t.Model, t.Year, v.AllocationDate,
       v.retain_driver_key_enable, v.Last_Driver_Key, v.Speed_Limit, v.Tree_Description, v.VehiclePereference
FROM dbo.Vehicles v LEFT JOIN dbo.Vehicle_types t ON t.ID = v.Vehicle_Type_Id
GO

-- OUs whose name matches @OUName by @Filter (0 contains, 1 starts with, 2 ends with), with the path of
-- names from the root joined by '>'
CREATE PROCEDURE dbo.spEMGetOUPath @OUName nvarchar(50), @Filter tinyint
AS
BEGIN
    SET NOCOUNT ON;
    WITH OUPaths (Id, OUPath) AS (
        SELECT Id, CAST(Name AS nvarchar(1000)) FROM dbo.Organizational_Unit WHERE Parent_Id IS NULL
        UNION ALL
        SELECT c.Id, CAST(p.OUPath + '>' + c.Name AS nvarchar(1000))
        FROM dbo.Organizational_Unit c JOIN OUPaths p ON c.Parent_Id = p.Id
    )
    SELECT o.Id, o.Name, p.OUPath
    FROM dbo.Organizational_Unit o JOIN OUPaths p ON p.Id = o.Id
    WHERE (@Filter = 0 AND o.Name LIKE '%' + @OUName + '%')
       OR (@Filter = 1 AND o.Name LIKE @OUName + '%')
       OR (@Filter = 2 AND o.Name LIKE '%' + @OUName)
    ORDER BY p.OUPath
END
GO

-- Of the comma-separated vehicle ids, those that have driving data
CREATE PROCEDURE dbo.S_GetVehiclesWithDrivingDataIDList @vehiclesID nvarchar(1000)
AS
    SELECT DISTINCT t.Vehicle_Id AS Result FROM dbo.Trips t
    WHERE CHARINDEX(',' + CAST(t.Vehicle_Id AS nvarchar(10)) + ',', ',' + @vehiclesID + ',') > 0
GO

CREATE PROCEDURE dbo.S_DeleteVehicle @vehiclesID nvarchar(1000)
AS
BEGIN
    DELETE FROM dbo.Vehicles WHERE CHARINDEX(',' + CAST(Id AS nvarchar(10)) + ',', ',' + @vehiclesID + ',') > 0
    RETURN 0
END
GO

CREATE PROCEDURE dbo.S_GetVehicleByID @Id int
AS
    SELECT * FROM dbo.spVehicles WHERE Id = @Id
GO

-- How many other vehicles have the driver as their default driver
CREATE PROCEDURE dbo.spEMCheckDefaultDriver @vehicleID int, @driverId int
AS
    SELECT COUNT(*) AS Column1 FROM dbo.Vehicles WHERE Default_Driver_Id = @driverId AND Id <> @vehicleID
GO

-- Of the comma-separated vehicle ids, those that have a default driver
CREATE PROCEDURE dbo.spEMGetVehicleDefaultDriver @vehiclesID nvarchar(1000)
AS
    SELECT Id, Default_Driver_Id FROM dbo.Vehicles
    WHERE Default_Driver_Id IS NOT NULL AND CHARINDEX(',' + CAST(Id AS nvarchar(10)) + ',', ',' + @vehiclesID + ',') > 0
GO

CREATE PROCEDURE dbo.spEMCreateVehicle
    @OU_Id int, @Name nvarchar(50), @Safety_Rank float, @Unit_Id varchar(10), @Active bit, @Default_Driver_Id int,
    @Monitor bit, @Registration_Plate nvarchar(55), @Vin nvarchar(55), @vehicleTypeId int, @Identification_key bit,
    @Installation_Milage int, @Accumulating_Milage int, @Start_Date datetime, @Tree_Version_Description varchar(255)
AS
BEGIN
    SET NOCOUNT ON
    INSERT INTO dbo.Vehicles (OU_Id, Name, Safety_Rank, Unit_Id, Active, Default_Driver_Id, Monitor, Registration_Plate, Vin,
                              Vehicle_Type_Id, Identification_key, Installation_Milage, Accumulating_Milage, Start_Date, Tree_Description)
    VALUES (@OU_Id, @Name, @Safety_Rank, @Unit_Id, @Active, @Default_Driver_Id, @Monitor, @Registration_Plate, @Vin,
            @vehicleTypeId, @Identification_key, @Installation_Milage, @Accumulating_Milage, @Start_Date, @Tree_Version_Description)
    SELECT * FROM dbo.spVehicles WHERE Id = SCOPE_IDENTITY()
END
GO

CREATE PROCEDURE dbo.spEMUpdateVehicle
    @Id int, @OU_Id int, @Name nvarchar(50), @Safety_Rank float, @Unit_Id varchar(50), @Active bit, @Default_Driver_Id int,
    @Monitor bit, @Registration_Plate nvarchar(55), @Vin nvarchar(55), @Identification_key bit, @Installation_Milage int,
    @Vehicle_Type_Id int
AS
    UPDATE dbo.Vehicles
    SET OU_Id = @OU_Id, Name = @Name, Safety_Rank = @Safety_Rank, Unit_Id = @Unit_Id, Active = @Active,
        Default_Driver_Id = @Default_Driver_Id, Monitor = @Monitor, Registration_Plate = @Registration_Plate, Vin = @Vin,
        Identification_key = @Identification_key, Installation_Milage = @Installation_Milage, Vehicle_Type_Id = @Vehicle_Type_Id
    WHERE Id = @Id
GO

-- Moves the vehicle to another OU; its default driver and its dallas keys move along when asked
CREATE PROCEDURE dbo.spEMMoveVehicle @vehicleID int, @newOrgUnit int, @isAssociatedDriversMoves bit, @isAssociatedDallasesMoves bit
AS
BEGIN
    UPDATE dbo.Vehicles SET OU_Id = @newOrgUnit WHERE Id = @vehicleID
    IF @isAssociatedDriversMoves = 1
        UPDATE dbo.Users SET OU_Id = @newOrgUnit WHERE Id = (SELECT Default_Driver_Id FROM dbo.Vehicles WHERE Id = @vehicleID)
    IF @isAssociatedDallasesMoves = 1
        UPDATE dbo.Dallas_Keys SET OU_Id = @newOrgUnit WHERE Vehicle_Id = @vehicleID
END
GO

CREATE PROCEDURE dbo.spEMGetVehicleList @OU_ID int
AS
    SELECT * FROM dbo.spVehicles WHERE OU_Id = @OU_ID ORDER BY Id
GO
