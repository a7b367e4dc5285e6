/*
 * Checks the generic serialization helper on TaskNote, whose array field shows whether a clone is
 * deep, and checks the assembly type lookup by full name. Clone must copy the array and XML must
 * round-trip. A truncated document and a document declaring a DTD entity must both give null.
 */
using System;
using RALVAZA.Base;
using RALVAZA.Base.Tools;
using Xunit;

namespace ZHTJ.Tests.Base
{
    [Serializable]
    public class TaskNote
    {
        public string Name;
        public int Rows;
        public string[] Tables;
    }

    public class SerializationTests
    {
        [Fact]
        public void CloneIsADeepCopyAndXmlRoundTripsBadXmlGivesNull()
        {
            SerializableClassTools<TaskNote> tools = new SerializableClassTools<TaskNote>();
            TaskNote note = new TaskNote { Name = "2009年统计", Rows = 12, Tables = new[] { "T1", "T2" } };
            TaskNote copy = tools.Clone(note);
            // Writing into the copy's array must leave the original's first element as T1, so the
            // array itself was copied.
            copy.Tables[0] = "X";
            Assert.Equal("T1", note.Tables[0]);
            Assert.Equal("2009年统计", copy.Name);

            string xml = tools.ToXMLString(note);
            TaskNote back = tools.CreateFromXMLString(xml);
            Assert.Equal(note.Name, back.Name);
            Assert.Equal(note.Tables, back.Tables);
            Assert.Null(tools.CreateFromXMLString("<TaskNote><Rows>x</Rows>"));
            Assert.Null(tools.CreateFromXMLString("<!DOCTYPE TaskNote [<!ENTITY e \"a\">]><TaskNote><Name>&e;</Name></TaskNote>"));
        }

        [Fact]
        public void AssemblyTypeFindsTypesByFullNameInBaseAndTheCallingAssembly()
        {
            Assert.Same(typeof(User), AssemblyTool.AssemblyType("RALVAZA.Base.User"));
            Assert.Same(typeof(TaskNote), AssemblyTool.AssemblyType("ZHTJ.Tests.Base.TaskNote"));
            // Repeated so that a second lookup of the same name must also return the same Type.
            Assert.Same(typeof(TaskNote), AssemblyTool.AssemblyType("ZHTJ.Tests.Base.TaskNote"));
            Assert.Null(AssemblyTool.AssemblyType(""));
        }
    }
}
