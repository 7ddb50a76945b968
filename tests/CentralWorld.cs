using System;

namespace Tests
{
    /// <summary>
    /// A small OU tree of its own in the central database: Fleet (root, label required) with North (label required),
    /// South (plate required), East (VIN required) and West (no required field); units N/S (a tag each), drivers and
    /// one vehicle type.
    /// </summary>
    public class CentralWorld
    {
        public readonly string Tag = Guid.NewGuid().ToString("N").Substring(0, 6);
        public int Fleet, North, South, East, West, Dana, Eli, Ron, TypeId;

        public CentralWorld()
        {
            Fleet = Insert("INSERT INTO Organizational_Unit (Name, Is_Vehicle_Label_Required) VALUES (@p0, 1)", "Fleet" + Tag);
            North = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name, Is_Vehicle_Label_Required) VALUES (@p0, @p0, @p1, 1)", Fleet, "North" + Tag);
            South = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name, Is_Registration_Plate_Required) VALUES (@p0, @p0, @p1, 1)", Fleet, "South" + Tag);
            East = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name, Is_VIN_Required) VALUES (@p0, @p0, @p1, 1)", Fleet, "East" + Tag);
            West = Insert("INSERT INTO Organizational_Unit (Parent_Id, Root_OU, Name) VALUES (@p0, @p0, @p1)", Fleet, "West" + Tag);
            Exec("INSERT INTO Units (U_Id, U_Version, U_Active) VALUES (@p0, 500, 1), (@p1, 600, 1)", Unit("N"), Unit("S"));
            Dana = Insert("INSERT INTO Users (OU_Id, Name) VALUES (@p0, 'Dana')", North);
            Eli = Insert("INSERT INTO Users (OU_Id, Name) VALUES (@p0, 'Eli')", North);
            Ron = Insert("INSERT INTO Users (OU_Id, Name) VALUES (@p0, 'Ron')", Fleet);
            TypeId = Insert("INSERT INTO Vehicle_types (Make, Model, Year) VALUES ('Volvo', @p0, 2020)", "FH" + Tag);
        }

        public string Unit(string prefix) => prefix + Tag;

        public static void Exec(string sql, params object[] args) => Databases.Scalar("SC2", sql, args);

        public static object Scalar(string sql, params object[] args) => Databases.Scalar("SC2", sql, args);

        static int Insert(string sql, params object[] args) => Convert.ToInt32(Scalar(sql + "; SELECT SCOPE_IDENTITY()", args));
    }
}
