using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using MelnoLia.BLL;
using MelnoLia.Common.Entities;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    [Collection("uplink queue")]
    public class MelnoLiaBllTests
    {
        [Fact]
        public void CreateGetParamTasks_StoresTheTasksInBulk_AndQueuesTheirReadMessages()
        {
            UplinkQueue.Drain();
            int unit = new Random().Next(300000, 399999);
            var tokens = UnitParameters.CreateGetParamTasks(new[] { new DeviceParameter { DeviceID = unit, ParameterName = "SpeedLimit" } });

            using (var db = new SqlConnection(ConfigurationManager.ConnectionStrings["CoreDB"].ConnectionString))
            {
                db.Open();
                var cmd = new SqlCommand("SELECT TaskId FROM UplinkTasks WHERE UnitId = @u AND TaskType = 10 AND Status = 0", db);
                cmd.Parameters.AddWithValue("@u", unit);
                Assert.Equal(tokens.Single().TaskID, cmd.ExecuteScalar());
            }
            var message = (ReadParamTaskMessage)UplinkQueue.Next().Single();
            Assert.Equal(new object[] { unit, tokens[0].TaskID, "SpeedLimit" }, new object[] { message.UnitId, message.TaskId, message.ParameterName });
        }
    }
}
