/*
 * Bundles a unit ID, a Parameter and a task Guid; the constructor sets all three, and the public
 * setters allow later changes.
 */
using System;

namespace MelnoLia.Common.Contracts
{
    public class SetParameterTaskToken
    {
        public int UnitID { get; set; }
        public Parameter Parameter { get; set; }
        public Guid TaskID { get; set; }

        public SetParameterTaskToken(int unitID, Parameter parameter, Guid taskID)
        {
            this.UnitID = unitID;
            this.Parameter = parameter;
            this.TaskID = taskID;
        }
    }
}
