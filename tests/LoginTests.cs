// Jobs of the login screen (J01-J09), driven as Player drives the Login scene, against the server stand-in.
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void EmptyUserNameShowsItsBoxAndOkClosesIt()
    {
        using (var app = new AppHost())
        {
            app.Click("Login/LoginWindows/Login");
            Assert.Contains("请输入用户名", app.Box());
            app.Click("MessageBoxCanvas/Ok");
            Assert.Null(app.Box());
            Assert.Empty(Player.Errors);
        }
    }
}
