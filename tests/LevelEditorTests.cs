/*
 * Round-trips level 1 through the editor. It copies level 1's XML into a fresh save folder, loads
 * it, records one text line per room and per cell, saves, then loads the result into a second
 * editor and compares the two. The working directory is switched for the run and restored in
 * finally, so later tests see the original one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor, as the Unity editor runs it: on an object of its own, reading and writing
/// the level XML under Assets/ChapterInfo. It runs in a copy of level 1's XML.
/// </summary>
[Collection("engine")]
public class LevelEditorTests
{
    [Fact]
    public void SavedLevelLoadsAgainIntoTheSameRoomsAndCells()
    {
        string work = HostRun.NewSave();
        string level = Path.Combine(work, "Assets", "ChapterInfo", "Chapter1", "level_1");
        Directory.CreateDirectory(level);
        File.Copy(Path.Combine(HostRun.Root, "Assets", "StreamingAssets", "ChapterInfo", "Chapter1", "level_1", "1.xml"), Path.Combine(level, "1.xml"));
        string before = Environment.CurrentDirectory;
        // Pointing the working directory at work makes the editor read and write the copied XML
        // instead of the project's own files.
        Environment.CurrentDirectory = work;
        try
        {
            Player.Reset();
            TCLevelEditor editor = new GameObject("Level").AddComponent<TCLevelEditor>();
            editor.Load("Chapter1", "level_1", 1);
            List<string> loaded = Describe(editor);
            Assert.Contains("room 0 1200x1200", loaded);
            Assert.Contains("Monster_100010 100010 Monster 180x180 at (410.0, -410.0)", loaded);
            Assert.Equal(new List<int> { 100010 }, editor.BossIdList);

            editor.Save();
            TCLevelEditor again = new GameObject("Again").AddComponent<TCLevelEditor>();
            again.Load("Chapter1", "level_1", 1);
            // List equality is element by element, so rooms and cells must come back in the same
            // child order as well as with the same values.
            Assert.Equal(loaded, Describe(again));
            Assert.Equal(editor.BossIdList, again.BossIdList);
            Assert.Equal(TCLevel.LevelStatus.Available, again.defaulStatus);
        }
        finally
        {
            Environment.CurrentDirectory = before;
        }
    }

    static List<string> Describe(TCLevelEditor editor)
    {
        var lines = new List<string>();
        foreach (TCRoomEditor room in editor.GetComponentsInChildren<TCRoomEditor>())
        {
            // Lines take the form "room 0 1200x1200". Cell lines list name, actor id, type, size
            // and position.
            lines.Add("room " + room.RoomId + " " + room.size.x + "x" + room.size.y);
            foreach (TCCellEditorEx cell in room.GetComponentsInChildren<TCCellEditorEx>())
            {
                lines.Add(cell.name + " " + cell.actorId + " " + cell.cellType + " " + cell.width + "x" + cell.height + " at " + cell.position);
            }
        }
        return lines;
    }
}
