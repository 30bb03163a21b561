using System;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Same helper pattern as DataHelper, but it points at a separate database for each user under
/// persistentDataPath/User/User_Name.
/// </summary>
public class UserDataHelper
{
    public static DateTime ExpirationTime;  //过期时间
    public static string User_Name = "demo_user";
    public static string Brand = "3";
    public static string Permissions = "1111";
    public static string Sex = "男";
    public static string PeopleName = "demo_user";
    public static string PhoneNumber = "00000000000";
    public static string Role = "1";
    public static string Loginway = "1";
    public static string GetConnString()
    {
        // Read on every call, so changing User_Name switches which database is used from the next
        // query on.
        return "data source=" + Application.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
    }

    private static SqliteParameter Param(string name, string value)
    {
        return new SqliteParameter(name, value ?? string.Empty);
    }

    /// <summary>
    /// 执行增删改查操作
    /// </summary>
    /// <param name="strsq">sql语句</param>
    /// <returns>是否成功</returns>
    public static bool ExecuteNonQuery(string strsq)
    {
        return ExecuteNonQuery(strsq, new SqliteParameter[0]);
    }

    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        SqliteConnection conn = new SqliteConnection(GetConnString());
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(strsq, conn);
            cmd.Parameters.AddRange(parameters);
            cmd.ExecuteNonQuery();
            conn.Close();
            return true;
        }
        catch (Exception ex)
        {
            conn.Close();
            return false;
        }
    }

    /// <summary>
    /// 执行数据查询
    /// </summary>
    /// <param name="sql">sql语句</param>
    /// <returns></returns>
    public static DataTable SelectDataBase(string sql)
    {
        return SelectDataBase(sql, new SqliteParameter[0]);
    }

    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        SqliteConnection conn = new SqliteConnection(GetConnString());
        try
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            cmd.Parameters.AddRange(parameters);
            SqliteDataReader sqlread = cmd.ExecuteReader();
            DataTable dt = new DataTable();
            for (int i = 0; i < sqlread.FieldCount; i++)
            {
                dt.Columns.Add(sqlread.GetName(i));
            }
            while (sqlread.Read())
            {
                DataRow dr = dt.NewRow();
                for (int i = 0; i < sqlread.FieldCount; i++)
                {
                    dr[i] = sqlread.GetValue(i);
                }
                dt.Rows.Add(dr);
            }
            conn.Close();
            return dt;
        }
        catch (Exception ex)
        {
            conn.Close();
            return null;
        }
    }

    /// <summary>
    /// 通过名字查询方案是否存在
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool SelectPlanByName(string PlanName)
    {
        // Plans are looked up by name together with the current Brand, so the same name can exist
        // under different brands.
        string sql = "select id from userplan where plan_name=@plan_name and user_brand=@user_brand";
        SqliteConnection conn = new SqliteConnection(GetConnString());
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.Parameters.Add(Param("@plan_name", PlanName));
        cmd.Parameters.Add(Param("@user_brand", Brand));
        SqliteDataReader read = cmd.ExecuteReader();
        if (read.Read())
        {
            conn.Close();
            return true;
        }
        else
        {
            conn.Close();
            return false;
        }
    }

    /// <summary>
    /// 插入一个方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <param name="SceneNumber"></param>
    /// <returns></returns>
    public static bool InsertPlan(string PlanName, string SceneNumber, string PlanTime)
    {
        // A plan with an existing name under this brand is kept unchanged, and the call still
        // returns true.
        if (!SelectPlanByName(PlanName))
        {
            string sql = "insert into userplan (user_brand,plan_name,scene_number,plan_time) values (@user_brand,@plan_name,@scene_number,@plan_time)";
            return ExecuteNonQuery(sql, Param("@user_brand", Brand), Param("@plan_name", PlanName), Param("@scene_number", SceneNumber), Param("@plan_time", PlanTime));
        }
        return true;
    }

    /// <summary>
    /// 删除方案
    /// </summary>
    /// <param name="PlanName"></param>
    /// <returns></returns>
    public static bool DeletePlan(string PlanName)
    {
        string sql = "delete from userplan where plan_name=@plan_name and user_brand=@user_brand";
        return ExecuteNonQuery(sql, Param("@plan_name", PlanName), Param("@user_brand", Brand));
    }

    /// <summary>
    /// 获得方案数据
    /// </summary>
    /// <returns></returns>
    public static DataTable GetPlan()
    {
        string sql = "select * from userplan where user_brand=@user_brand order by id desc";
        return SelectDataBase(sql, Param("@user_brand", Brand));
    }

    //======================================================模型收藏======================================

    /// <summary>
    /// 通过name判断当前模型是否存在
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static bool ExistsModeByName(string name)
    {
        // Favourites are keyed only by mode_name, with no brand scope, so one name appears at most
        // once whatever its type.
        string sql = "select * from modelist where mode_name=@mode_name";
        using (SqliteConnection conn = new SqliteConnection(GetConnString()))
        {
            conn.Open();
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            cmd.Parameters.Add(Param("@mode_name", name));
            SqliteDataReader read = cmd.ExecuteReader();
            if (read.Read())
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 插入模型
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static bool InsertMode(string Mode_Name, string Mode_Type)
    {
        if (!ExistsModeByName(Mode_Name))
        {
            string sql = "insert into modelist (mode_name,mode_type) values (@mode_name,@mode_type)";
            return ExecuteNonQuery(sql, Param("@mode_name", Mode_Name), Param("@mode_type", Mode_Type));
        }
        return true;
    }

    /// <summary>
    /// 删除模型
    /// </summary>
    /// <param name="Mode_Name"></param>
    /// <returns></returns>
    public static bool DeleteModeByName(string Mode_Name)
    {
        string sql = "delete from modelist where mode_name=@mode_name";
        return ExecuteNonQuery(sql, Param("@mode_name", Mode_Name));
    }

    /// <summary>
    /// 通过模型联系查询模型数据
    /// </summary>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static DataTable SelectModeByType(string Mode_Type)
    {
        string sql = "select mode_name,mode_type from modelist where mode_type=@mode_type order by mode_name";
        return SelectDataBase(sql, Param("@mode_type", Mode_Type));
    }

    /// <summary>
    /// 查询某个系列下模型的数据
    /// </summary>
    /// <param name="Mode_Type"></param>
    /// <returns></returns>
    public static int GetModeSumByType(string Mode_Type)
    {
        string sql = "select count(id) from modelist where mode_type=@mode_type";
        // Throws if the query fails, since SelectDataBase then returns null, or if the count text
        // does not parse.
        return int.Parse(SelectDataBase(sql, Param("@mode_type", Mode_Type)).Rows[0][0].ToString());
    }

    /// <summary>
    /// 创建方案数据库，用来存储用户数据
    /// </summary>
    public static void CreatUserSceneDataBase()
    {
        try
        {
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/User/" + User_Name + "/Data"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/User/" + User_Name + "/Data");
            }
            string DataUrl = Application.persistentDataPath + "/User/" + User_Name + "/Data/Data.db";
            // The tables are created only when the file is new; a file that already exists is
            // never migrated.
            if (!System.IO.File.Exists(DataUrl))
            {
                SqliteConnection.CreateFile(DataUrl);
                SqliteConnectionStringBuilder connBuilder = new SqliteConnectionStringBuilder();
                connBuilder.DataSource = DataUrl;
                string UserPlanSql = "DROP TABLE IF EXISTS [userplan];CREATE TABLE [userplan]\n                                   ([id] INTEGER PRIMARY KEY,[user_brand] [text] NOT NULL,[plan_name] [text] NOT NULL,[scene_number] [text] NOT NULL,[plan_time] [text] NOT NULL)";
                string ModeSql = "DROP TABLE IF EXISTS [modelist];CREATE TABLE [modelist]\n                                   ([id] INTEGER PRIMARY KEY,[mode_name] [text] NOT NULL,[mode_type] [text] NOT NULL)";
                CreateTable(UserPlanSql);
                CreateTable(ModeSql);
            }
        }
        catch (Exception ex)
        {
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// 生成方案表
    /// </summary>
    /// <param name="sql"></param>
    public static void CreateTable(string sql)
    {
        SqliteConnection conn = new SqliteConnection(GetConnString());
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.ExecuteNonQuery();
        conn.Close();
    }
}
