/*
 * Checks StorageMgr slots and DataHandler against PlayerPrefs: values written to a slot come back
 * in a new instance opened with Init(slot, false), Init(slot, true) clears only its own slot, and
 * a DataHandler returns the text it saved.
 */
using SchoolMaster.Data;
using UnityEngine;
using Xunit;

public class StorageTests
{
    [Fact]
    public void SlotKeepsItsValuesAcrossReload()
    {
        var store = new StorageMgr();
        // Init with true starts slot 7 empty; ForceSave writes the values before the second
        // instance reads them.
        store.Init(7, true);
        store.SaveInt("level", 3);
        store.SaveLong("money", 12345678901L);
        store.SaveFloat("rate", 0.25f);
        store.SaveString("name", "清华");
        store.SaveTable("table", new System.Collections.Hashtable { { "a", 1 } });
        store.ForceSave();

        var again = new StorageMgr();
        again.Init(7, false);
        Assert.True(again.Contain("level"));
        Assert.Equal(3, again.LoadInt("level"));
        Assert.Equal(12345678901L, again.LoadLong("money"));
        Assert.Equal(0.25f, again.LoadFloat("rate"));
        Assert.Equal("清华", again.LoadString("name"));
        // The integer stored in the table comes back as the double 1.0.
        Assert.Equal(1.0, again.LoadTable("table")["a"]);
    }

    [Fact]
    public void CreatingASlotWipesOnlyThatSlot()
    {
        var one = new StorageMgr();
        one.Init(8, true);
        one.SaveInt("level", 5);
        var two = new StorageMgr();
        two.Init(9, true);
        two.SaveInt("level", 6);
        // Both slots are written out before slot 8 is created again.
        PlayerPrefs.Save();

        new StorageMgr().Init(8, true);

        var reread = new StorageMgr();
        reread.Init(8, false);
        Assert.False(reread.Contain("level"));
        // A missing key loads as 0.
        Assert.Equal(0, reread.LoadInt("level"));
        var other = new StorageMgr();
        other.Init(9, false);
        Assert.Equal(6, other.LoadInt("level"));
    }

    [Fact]
    public void DataHandlerLoadsWhatItSaved()
    {
        var handler = new DataHandler("handler_test");
        handler.Save("{\"slot\":1,\"名\":\"学校\"}");
        Assert.True(handler.Check());
        Assert.Equal("{\"slot\":1,\"名\":\"学校\"}", handler.Load());

        PlayerPrefs.DeleteKey("handler_test");
        // Load still returns the text after its PlayerPrefs key is deleted; only Delete makes
        // Check false.
        Assert.Equal("{\"slot\":1,\"名\":\"学校\"}", handler.Load());
        handler.Delete();
        Assert.False(handler.Check());
    }
}
