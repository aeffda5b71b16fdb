using Cute;
using Stage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A task sent through NetworkManager to the tests' loopback server, which decodes the request
    /// and answers an encoded reply.
    /// </summary>
    [Collection("Engine")]
    public class NetworkTests
    {
        [Fact]
        public void ReplyIsParsedIntoTheGameData()
        {
            Loopback.SetUpScene();
            using (Loopback server = new Loopback(r => Loopback.Reply(1, "[]")))
            {
                ProfileRenameTask task = new ProfileRenameTask();
                task.SetParameter("new name");
                Loopback.Outcome outcome = Loopback.Send(task);

                Loopback.Request request = server.requests[0];
                Assert.Equal("/profile/rename", request.path);
                Assert.Equal(Certification.SessionId, request.sid);
                Assert.Equal("new name", (string)request.body["name"]);
                Assert.Equal("1234", (string)request.body["viewer_id"]);
                Assert.Equal(NetworkTask.ResultCode.SUCCESS, outcome.success);
                Assert.Null(outcome.resultCodeError);
                Assert.Equal(1500000000L, (long)TempData.instance.serverTime);
            }
        }

        [Fact]
        public void ResultCodeErrorTakesTheErrorPath()
        {
            Loopback.SetUpScene();
            // 1451 is in the skip list: no popup, the task's callback gets the code.
            using (new Loopback(r => Loopback.Reply(1451, "[]")))
            {
                ProfileRenameTask task = new ProfileRenameTask();
                task.SetParameter("new name");
                Loopback.Outcome outcome = Loopback.Send(task);

                Assert.Equal(1451, outcome.resultCodeError);
                Assert.Null(outcome.success);
                Assert.Null(outcome.failure);
                Assert.NotEqual(1500000000L, (long)TempData.instance.serverTime);
            }
        }

        [Fact]
        public void ConnectEventAfterTheResumeFlagIsSetRunsResumeOnce()
        {
            Loopback.SetUpScene();
            ResumingSocketIOManager socket = new GameObject("SocketIOManager").AddComponent<ResumingSocketIOManager>();

            socket.ConnectAfterSettingResume();
            socket.Connected();

            Assert.Equal(1, socket.resumed);
        }

        /// <summary>A socket manager that sets the resume flag, as a subclass does before it reconnects.</summary>
        private class ResumingSocketIOManager : Cute.SocketIOManager
        {
            public int resumed;

            public void ConnectAfterSettingResume()
            {
                _isResume = true;
                Connected();
            }

            /// <summary>What the socket's connect event calls.</summary>
            public void Connected()
            {
                OnConnected(null, null);
            }

            protected override void Resume()
            {
                resumed++;
            }
        }
    }
}
