/*
 * Maps one row of the customizeLevel table to typed properties for the Bmob SDK. readFields fills
 * the properties from a fetched row and write emits them when saving. Both methods use the same
 * field-name strings, which must match the table's column names. The board, goals and answer path
 * are stored as integer lists, and the counters as BmobInt.
 */
using UnityEngine;
using cn.bmob.io;
using System.Collections.Generic;

public class CustomizeLevel : BmobTable
{
    public string level_Name { get; set; }

    public string author_Name { get; set; }

    public List<int> initPosition { get; set; }

    public List<int> BlackRowGoal { get; set; }

    public List<int> BlackColGoal { get; set; }

    public List<int> WhiteRowGoal { get; set; }

    public List<int> WhiteColGoal { get; set; }

    public List<int> answerPath { get; set; }

    public BmobInt blackChess { get; set; }

    public BmobInt whiteChess { get; set; }

    public BmobInt startCount { get; set; }

    public BmobInt successCount { get; set; }

    public BmobInt order { get; set; }


    public override void readFields(BmobInput input)
    {
        // The base call reads the fields that BmobTable itself defines before the custom columns
        // are read.
        base.readFields(input);

        this.level_Name = input.getString("level_Name");

        this.author_Name = input.getString("author_Name");

        this.initPosition = input.getList<int>("initPosition");

        this.BlackRowGoal = input.getList<int>("BlackRowGoal");

        this.BlackColGoal = input.getList<int>("BlackColGoal");

        this.WhiteRowGoal = input.getList<int>("WhiteRowGoal");

        this.WhiteColGoal = input.getList<int>("WhiteColGoal");

        this.answerPath = input.getList<int>("answerPath");

        // getInt's result is assigned to a BmobInt property, so the counters keep the SDK's
        // wrapper type rather than a plain int.
        this.blackChess = input.getInt("blackChess");

        this.whiteChess = input.getInt("whiteChess");

        this.startCount = input.getInt("startCount");

        this.successCount = input.getInt("successCount");

        this.order = input.getInt("order");
    }

    public override void write(BmobOutput output, bool all)
    {
        // all is passed only to the base class. The custom columns below are written whatever its
        // value.
        base.write(output, all);

        output.Put("level_Name", this.level_Name);

        output.Put("author_Name", this.author_Name);

        output.Put<int>("initPosition", this.initPosition);

        output.Put<int>("BlackRowGoal", this.BlackRowGoal);

        output.Put<int>("BlackColGoal", this.BlackColGoal);

        output.Put<int>("WhiteRowGoal", this.WhiteRowGoal);

        output.Put<int>("WhiteColGoal", this.WhiteColGoal);

        output.Put<int>("answerPath", this.answerPath);

        // The same Put<int> overload name serves both the integer lists and the BmobInt counters.
        output.Put<int>("blackChess", this.blackChess);

        output.Put<int>("whiteChess", this.whiteChess);

        output.Put<int>("startCount", this.startCount);

        output.Put<int>("successCount", this.successCount);

        output.Put<int>("order", this.order);
    }

}
