using System;
using System.Collections.Generic;
using System.Data;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// Static access to the shared database Data.db under persistentDataPath/Data, which holds the
/// scenelist, userbrand and dbversion tables.
/// </summary>
public class DataHelper : MonoBehaviour
{
    /// <summary>
    /// Fixed when the class is first used, so every call uses the same file.
    /// </summary>
    public static string Strcn = "data source=" + Application.persistentDataPath + "/Data/" + "Data.db";

    private static SqliteParameter Param(string name, string value)
    {
        // A null value is stored as an empty string, not as SQL NULL, so NOT NULL columns accept
        // it.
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

    /// <summary>
    /// Returns false on any exception and swallows the error, so callers can only tell that
    /// something failed.
    /// </summary>
    private static bool ExecuteNonQuery(string strsq, params SqliteParameter[] parameters)
    {
        SqliteConnection conn = new SqliteConnection(Strcn);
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

    /// <summary>
    /// Copies every row into a DataTable, so the connection closes before the data is returned.
    /// Returns null on error, and callers that index Rows will then throw.
    /// </summary>
    private static DataTable SelectDataBase(string sql, params SqliteParameter[] parameters)
    {
        SqliteConnection conn = new SqliteConnection(Strcn);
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
            cmd.Dispose();
            sqlread.Close();
            conn.Close();
            // Clears the pool so the file handle is released after each query.
            SqliteConnection.ClearPool(conn);
            return dt;
        }
        catch (Exception ex)
        {
            conn.Close();
            SqliteConnection.ClearPool(conn);
            return null;
        }
    }

    /// <summary>
    /// 通过ID查询方案是否存在
    /// </summary>
    /// <param name="SceneId"></param>
    /// <returns></returns>
    public static bool SelectSceneByID(string SceneId)
    {
        // Opens its own connection and throws if it cannot open, unlike the helpers, which return
        // a value instead.
        string sql = "select id from scenelist where id=@id";
        SqliteConnection conn = new SqliteConnection(Strcn);
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.Parameters.Add(Param("@id", SceneId));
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
    /// 通过场景Number获得风格的值
    /// </summary>
    /// <param name="SceneNumber"></param>
    /// <returns></returns>
    public static string GetSceneStyle(string SceneNumber)
    {
        string sql = "select space_style from scenelist where scene_number=@scene_number";
        DataTable dt = SelectDataBase(sql, Param("@scene_number", SceneNumber));
        // Any row count other than exactly one, whether zero or duplicate scene numbers, gives an
        // empty string.
        if (dt.Rows.Count == 1)
        {
            string StyleId = dt.Rows[0][0].ToString();
            if (StyleId != string.Empty)
            {
                string StyleName = string.Empty;
                if (GlobeClass.SceneTypeNodes == null)
                {
                    GlobeClass.GetSceneType();
                }
                // Only nodes with parentid "1" are treated as styles; if several match, the last
                // one wins, and if none match the result is an empty string.
                foreach (System.Xml.XmlNode item in GlobeClass.SceneTypeNodes)
                {
                    if (item.Attributes["id"].Value == StyleId && item.Attributes["parentid"].Value == "1")
                    {
                        StyleName = item.Attributes["name"].Value;
                    }
                }
                return StyleName;
            }
            else
            {
                return string.Empty;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 插入方案
    /// </summary>
    /// <param name="ID">方案id</param>
    /// <param name="Scene_Number">方案编号</param>
    /// <param name="Scene_Image">预览图</param>
    /// <param name="Scene_Version">版本号</param>
    /// <param name="Scene_Text">方案名称</param>
    /// <param name="Function_Space">空间功能类型</param>
    /// <param name="Space_Style">空间风格</param>
    /// <param name="Product_Cate">产品类型</param>
    /// <param name="Scene_Url">方案链接地址</param>
    /// <param name="Scene_Path">方案本地下载路径</param>
    /// <returns></returns>
    public static bool InsertScene(string ID, string Scene_Number, string Scene_Image, string Scene_Version, string Scene_Text, string Function_Space, string Space_Style, string Product_Cate, string Scene_Url, string Scene_Path, string Scene_Istour, string Scene_ClickSum, string Scene_Area)
    {
        // An ID that already exists is not updated, and the call still reports true.
        if (!SelectSceneByID(ID))
        {
            string sql = "insert into scenelist (id,scene_number,scene_image,scene_version,scene_text,function_space,space_style,product_cate,scene_url,scene_path,scene_istour,scene_clicksum,scene_area) values (@id,@scene_number,@scene_image,@scene_version,@scene_text,@function_space,@space_style,@product_cate,@scene_url,@scene_path,@scene_istour,@scene_clicksum,@scene_area)";
            return ExecuteNonQuery(sql,
                Param("@id", ID),
                Param("@scene_number", Scene_Number),
                Param("@scene_image", Scene_Image),
                Param("@scene_version", Scene_Version),
                Param("@scene_text", Scene_Text),
                Param("@function_space", Function_Space),
                Param("@space_style", Space_Style),
                Param("@product_cate", Product_Cate),
                Param("@scene_url", Scene_Url),
                Param("@scene_path", Scene_Path),
                Param("@scene_istour", Scene_Istour),
                Param("@scene_clicksum", Scene_ClickSum),
                Param("@scene_area", Scene_Area));
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// 清除所有方案表数据
    /// </summary>
    /// <returns></returns>
    public static bool DeleteAllScene()
    {
        string sql = "delete from scenelist";
        return ExecuteNonQuery(sql);
    }

    /// <summary>
    /// 设置场景点击数量
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="ClickSum"></param>
    /// <returns></returns>
    public static bool UpdateSceneClick(string ID, string ClickSum)
    {
        string sql = "update scenelist set scene_clicksum=@clicksum where id=@id";
        return ExecuteNonQuery(sql, Param("@clicksum", ClickSum), Param("@id", ID));
    }

    /// <summary>
    /// 增加场景被点击数量
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public static bool AddSceneClick(string ID)
    {
        string sql = "update scenelist set scene_clicksum=scene_clicksum+1 where id=@id";
        return ExecuteNonQuery(sql, Param("@id", ID));
    }

    /// <summary>
    /// 获得所有方案的点击数
    /// </summary>
    /// <returns></returns>
    public static DataTable GetSceneClick()
    {
        string sql = "select id,scene_clicksum from scenelist";
        return SelectDataBase(sql);
    }

    /// <summary>
    /// 模糊查询场景
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static DataTable SelectSceneByText(string text, string sort)
    {
        string SortString = "id";
        switch (sort)
        {
            case "Area":
                SortString = "scene_area";
                break;
            case "Popularity":
                SortString = "scene_clicksum";
                break;
        }
        // SortString only ever comes from the switch, never from the caller, so only the search
        // text is sent as a parameter. Any sort value other than "Area" or "Popularity" sorts by
        // id.
        string sql = "select * from scenelist where scene_number like '%' || @text || '%' order by " + SortString + " desc";
        return SelectDataBase(sql, Param("@text", text));
    }

    /// <summary>
    /// 查询方案
    /// </summary>
    /// <param name="function_space"></param>
    /// <param name="space_style"></param>
    /// <param name="product_cate"></param>
    /// <returns></returns>
    public static DataTable SelectSceneByTypeAndStyle(string function_space, string space_style, string product_cate, bool Is720, string Sort)
    {
        // Each filter set to "all" adds no condition; the first condition added starts the WHERE
        // and the later ones are joined with "and".
        string Where = string.Empty;
        List<SqliteParameter> parameters = new List<SqliteParameter>();
        if (function_space != "all")
        {
            Where += "where function_space like '%' || @function_space || '%' ";
            parameters.Add(Param("@function_space", function_space));
        }
        if (space_style != "all")
        {
            if (Where != string.Empty)
            {
                Where += "and space_style=@space_style ";
            }
            else
            {
                Where += "where space_style=@space_style ";
            }
            parameters.Add(Param("@space_style", space_style));
        }
        if (product_cate != "all")
        {
            if (Where != string.Empty)
            {
                Where += "and product_cate like '%' || @product_cate || '%' ";
            }
            else
            {
                Where += "where product_cate like '%' || @product_cate || '%' ";
            }
            parameters.Add(Param("@product_cate", product_cate));
        }
        // No parameter is needed here because the value is written into the SQL text.
        if (Is720)
        {
            if (Where == string.Empty)
            {
                // The trailing space after each clause keeps the joined SQL valid; for example,
                // with no other filters this gives "where scene_istour='1' order by id desc".
                Where = "where scene_istour='1'";
            }
            else
            {
                Where += "and scene_istour='1'";
            }
        }
        string SortString = "id";
        switch (Sort)
        {
            case "Area":
                SortString = "scene_area";
                break;
            case "Popularity":
                SortString = "scene_clicksum";
                break;
        }
        string sql = "select * from scenelist " + Where + " order by " + SortString + " desc";
        return SelectDataBase(sql, parameters.ToArray());
    }

    /// <summary>
    /// 通过id查询方案数据
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneId(string id)
    {
        string sql = "select * from scenelist where id=@id";
        return SelectDataBase(sql, Param("@id", id));
    }

    /// <summary>
    /// 查询方案
    /// </summary>
    /// <param name="Number">方案编号</param>
    /// <returns></returns>
    public static DataTable SelectSceneBySceneNumber(string Number)
    {
        string sql = "select * from scenelist where scene_number=@scene_number";
        return SelectDataBase(sql, Param("@scene_number", Number));
    }

    /// <summary>
    /// 通过用户名查询用户是否存在
    /// </summary>
    /// <param name="UserName"></param>
    /// <returns></returns>
    public static bool SelectUserByName(string UserName)
    {
        string sql = "select id from userbrand where user_name=@user_name";
        SqliteConnection conn = new SqliteConnection(Strcn);
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.Parameters.Add(Param("@user_name", UserName));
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
    /// 获取用户绑定的品牌id
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetBrand(string User_Name)
    {
        // Checks that the user exists first, so Rows[0] is present unless the query fails, in
        // which case it returns null and this line throws.
        if (SelectUserByName(User_Name))
        {
            string sql = "select brand_id from userbrand where user_name=@user_name";
            return SelectDataBase(sql, Param("@user_name", User_Name)).Rows[0][0].ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取用户过期时间
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetExptime(string User_Name)
    {
        // Unlike the other getters, a failed lookup here gives an empty string instead of an
        // exception.
        if (SelectUserByName(User_Name))
        {
            string sql = "select exptime from userbrand where user_name=@user_name";
            try
            {
                string Exptime = SelectDataBase(sql, Param("@user_name", User_Name)).Rows[0][0].ToString();
                return Exptime;
            }
            catch
            {
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 获取用户的权限
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns></returns>
    public static string GetPermissions(string User_Name)
    {
        if (SelectUserByName(User_Name))
        {
            string sql = "select permissions from userbrand where user_name=@user_name";
            string Permissions = SelectDataBase(sql, Param("@user_name", User_Name)).Rows[0][0].ToString();
            return Permissions;
        }
        return string.Empty;
    }

    /// <summary>
    /// 获得用户的角色
    /// </summary>
    /// <param name="User_Name"></param>
    /// <returns>1为首席设计师，0为销售员工</returns>
    public static string GetRole(string User_Name)
    {
        if (SelectUserByName(User_Name))
        {
            string sql = "select role from userbrand where user_name=@user_name";
            return SelectDataBase(sql, Param("@user_name", User_Name)).Rows[0][0].ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// 设置品牌
    /// </summary>
    /// <param name="Brand_Id">品牌Id</param>
    /// <returns></returns>
    public static bool SetBrandAndIsInvitecode(string User_Name, string Brand_Id, string Permissions ,string Exptime ,string Role)
    {
        // Acts as an upsert keyed on user_name: it inserts the first time and updates every field
        // after that.
        if (!SelectUserByName(User_Name))
        {
            string sql = "insert into userbrand (user_name,brand_id,permissions,exptime,role) values (@user_name,@brand_id,@permissions,@exptime,@role)";
            return ExecuteNonQuery(sql, Param("@user_name", User_Name), Param("@brand_id", Brand_Id), Param("@permissions", Permissions), Param("@exptime", Exptime), Param("@role", Role));
        }
        string sql1 = "update userbrand set brand_id=@brand_id,permissions=@permissions,exptime=@exptime,role=@role where user_name=@user_name";
        return ExecuteNonQuery(sql1, Param("@brand_id", Brand_Id), Param("@permissions", Permissions), Param("@exptime", Exptime), Param("@role", Role), Param("@user_name", User_Name));
    }

    /// <summary>
    /// 获得数据库的版本
    /// </summary>
    /// <returns></returns>
    public static string GetDBVersion()
    {
        string sql = "select version from dbversion where id=1";
        try
        {
            return SelectDataBase(sql).Rows[0][0].ToString();
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// 创建方案数据库
    /// </summary>
    public static void CreateAllSceneDataBase()
    {
        // Any stored version that differs from this one, including an unreadable one that gives an
        // empty string, drops and rebuilds all three tables, which wipes their data.
        string Version = "1.5";

        string SceneTable ="DROP TABLE IF EXISTS [scenelist];CREATE TABLE [scenelist]\r\n                                   ([id] [varcher](20) NOT NULL,[scene_number] [text] NOT NULL, [scene_image] [text] NOT NULL ,\r\n                                   [scene_version] [text] NOT NULL, [scene_text] [text] NOT NULL, [function_space] [text],\r\n                                   [space_style] [text],[product_cate] [text],[scene_url] [text] Not Null,[scene_path] [text] NOT NULL,[scene_istour] [vercher](2) NOT NULL,[scene_clicksum][int](10),\r\n                                   [scene_area][varcher](20))";
        string UserBrandTable ="DROP TABLE IF EXISTS [userbrand];CREATE TABLE [userbrand]\r\n                                   ([id] INTEGER PRIMARY KEY,[user_name] [text] NOT NULL, [brand_id] [varcher](20) NOT NULL,[permissions] [text] NOT NULL,[exptime][text],[role][vercher](1) NOT NULL)";
        string DBVersion ="DROP TABLE IF EXISTS [dbversion];CREATE TABLE [dbversion]\r\n                                   ([id] INTEGER PRIMARY KEY,[version] [text] NOT NULL)";
        try
        {
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Data"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Data");
            }
            string SceneUrl = Application.persistentDataPath + "/Data/" + "Data.db";
            // No file is created here; opening the connection creates the database file at the
            // path in Strcn.
            if (!System.IO.File.Exists(SceneUrl))
            {
                SqliteConnection conn = new SqliteConnection(Strcn);
                conn.Open();
                CreateTable(DBVersion);
                // The version row is inserted first, so it gets id 1, which is what GetDBVersion
                // reads back.
                ExecuteNonQuery("insert into dbversion (version) values ('" + Version + "')");
                CreateTable(SceneTable);
                CreateTable(UserBrandTable);
                conn.Close();
            }
            else
            {
                string version = GetDBVersion();
                if (version != Version)
                {
                    SqliteConnection conn = new SqliteConnection(Strcn);
                    conn.Open();
                    ExecuteNonQuery("drop table scenelist");
                    ExecuteNonQuery("drop table userbrand");
                    ExecuteNonQuery("drop table dbversion");
                    CreateTable(DBVersion);
                    ExecuteNonQuery("insert into dbversion (version) values ('" + Version + "')");
                    CreateTable(SceneTable);
                    CreateTable(UserBrandTable);
                    conn.Close();
                }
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
        SqliteConnection conn = new SqliteConnection(Strcn);
        conn.Open();
        SqliteCommand cmd = new SqliteCommand(sql, conn);
        cmd.ExecuteNonQuery();
        conn.Close();
    }
}
