/*
 * Tests the task service against a real database and the uplink queue. Each test first creates a
 * unit with two command tasks through UnitWithTasks, then queries, filters or cancels those tasks,
 * either directly or through a service client. It checks the stored statuses and the cancel
 * messages that were queued. UnitWithTasks drains the queue, so UplinkQueue.Next later returns
 * only what the cancel calls sent.
 */
using System;
using System.Linq;
using System.ServiceModel;
using MelnoLia;
using MelnoLia.Common.Entities;
using SOLRINEX.Framework.Protocol.App.Interface.Messages.Unit.Tasks;
using SOLRINEX.Framework.Protocol.App.Messages.Unit.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection do not run in parallel, so the Drain and Next calls of
    /// different tests cannot interleave on the shared queue.
    /// </summary>
    [Collection("uplink queue")]
    public class TaskServiceTests
    {
        /// <summary>A unit with two new command tasks (Reset, ClearEventLog).</summary>
        static Tuple<int, Guid[]> UnitWithTasks()
        {
            int unit = CoreWorld.AddUnit(CoreWorld.NewPrefix() * 10, 500, 5348);
            // The tests read the returned task ids by position: index 0 stays active, and index 1
            // is made completed in some tests.
            var results = new CommandRequests().OTASendUnitsCommand(new[] { unit }, UnitCommand.Reset | UnitCommand.ClearEventLog);
            UplinkQueue.Drain();
            return Tuple.Create(unit, results.Select(r => r.SetTaskID.Value).ToArray());
        }

        [Fact]
        public void GetTaskStatus_AnswersTheStoredStatus_AndForAnUnknownTaskItsFault()
        {
            var tasks = UnitWithTasks().Item2;
            Assert.Equal(TaskStatus.NotHandled, new TaskRequests().GetTaskStatus(tasks[0]).Status);
            var unknown = Guid.NewGuid();
            // The unknown-task case goes through a service client, so the failure arrives as a
            // FaultException<ServiceFault> whose Detail carries the message.
            var fault = Assert.Throws<FaultException<ServiceFault>>(() => CoreWorld.Client<ITasks>("TaskRequests").GetTaskStatus(unknown));
            Assert.Contains("Task id " + unknown + " does not exist", fault.Detail.Message);
        }

        [Fact]
        public void GetTasks_ListsAUnitsTasksOrEveryonesByFilter()
        {
            var unit = UnitWithTasks();
            CoreWorld.Exec("UPDATE UplinkTasks SET Status = 2 WHERE TaskId = @p0", unit.Item2[1]);
            var service = CoreWorld.Client<ITasks>("TaskRequests");
            var all = service.GetTasks(unit.Item1, TaskFilter.All);
            Assert.Equal(unit.Item2.OrderBy(t => t), all.Tasks.Select(t => t.TaskId).OrderBy(t => t));
            Assert.All(all.Tasks, t => Assert.Equal(TaskType.UnitCommand, t.TaskType));
            var unitActive = service.GetTasks(unit.Item1, TaskFilter.Active);
            Assert.Equal(new[] { unit.Item2[0] }, unitActive.Tasks.Select(t => t.TaskId));
            Assert.NotEqual(all.RequestId, unitActive.RequestId);
            // The overload without a unit lists tasks of every unit, including those from other
            // tests, so only membership is checked.
            var active = service.GetTasks(TaskFilter.Active).Tasks.Select(t => t.TaskId).ToList();
            Assert.Contains(unit.Item2[0], active);
            Assert.DoesNotContain(unit.Item2[1], active);
        }

        [Fact]
        public void CancelTask_CancelsAnActiveTask_AndQueuesItsCancelMessage()
        {
            var unit = UnitWithTasks();
            var result = new TaskRequests().CancelTask(unit.Item2[0]);
            Assert.True(result.UpdatedTasks.Single().IsChange.Value);
            Assert.Equal(TaskStatus.Cancelled, new TaskRequests().GetTaskStatus(unit.Item2[0]).Status);
            var message = (CancelTaskMessage)UplinkQueue.Next().Single();
            Assert.Equal(new object[] { unit.Item2[0], unit.Item1 }, new object[] { message.TaskId, message.UnitId });
        }

        [Fact]
        public void CancelTasks_ChangesOnlyActiveTasks_AndQueuesOneCancelMessageEach()
        {
            var unit = UnitWithTasks();
            CoreWorld.Exec("UPDATE UplinkTasks SET Status = 2 WHERE TaskId = @p0", unit.Item2[1]);
            var result = new TaskRequests().CancelTask(unit.Item2);
            Assert.Equal(new bool?[] { true, false }, result.UpdatedTasks.Select(t => t.IsChange));
            Assert.Equal((byte)TaskStatus.Completed, result.UpdatedTasks[1].OldTaskStatus);
            Assert.Equal(TaskStatus.Completed, new TaskRequests().GetTaskStatus(unit.Item2[1]).Status);
            // The test expects one cancel message per task, including the unchanged completed one.
            // Both come from a single queue message, which Next unpacks as a bulk message.
            Assert.Equal(unit.Item2, UplinkQueue.Next().Cast<CancelTaskMessage>().Select(m => m.TaskId));
        }
    }
}
