/*
 * Computes a weighted edit distance between a master phrase and windows of a coded sequence to
 * find where the phrase occurs approximately. Costs come from per-group insert, delete and replace
 * tables, loaded from an optional cost file and defaulted to 1. DoOperation fills one matrix cell
 * from its left, upper and diagonal neighbours, with GetCellCost supplying virtual border values.
 * IsAMatch fills column by column and can stop early; FindAllMatches fills row by row, then scans
 * the last row for local cost minima and traces each back to a start with FindFirstWordIndex. Both
 * share the matrix and cursor fields, so one instance serves one search at a time.
 */
using System;
using System.IO;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.PhraseEngine
{
    internal sealed class EditDistance
    {
        /// <summary>
        /// Upper bound applied by CalcMaxMisMatches.
        /// </summary>
        private uint maxDistance;
        /// <summary>
        /// Reused by every search; SetSize is called with master length by window width before each
        /// fill.
        /// </summary>
        private Matrix matrix = new Matrix();
        /// <summary>
        /// smallestDistance is the best last-row cost IsAMatch has seen; currentDistance is the
        /// cost of the cell DoOperation filled most recently.
        /// </summary>
        private uint smallestDistance;
        private uint currentDistance;
        /// <summary>
        /// Cursor fields: DoOperation and FindFirstWordIndex read the current master row and the
        /// window-relative conform column from these, so callers set them before each call.
        /// </summary>
        private uint masterIndex;
        private uint masterlastWord;
        private uint conformIndex;
        private uint masterWord;
        private UIntArray masterGroupSeq;
        private uint conformWord;
        private UIntArray conformGroupSeq;
        private uint firstWordPos;
        private uint lastWordPos;
        private bool foundInColumn;
        /// <summary>
        /// Parallel lists built by FillCostArraysForMasterPhrases: entry i is one match's start,
        /// end and cost.
        /// </summary>
        private UIntArray firstWordPosArray = new UIntArray();
        private UIntArray lastWordPosArray = new UIntArray();
        private UIntArray smallCostArray = new UIntArray();
        /// <summary>
        /// Zero until a cost file's N line sets it; LoadCostFile falls back to 10.
        /// </summary>
        private int numGroups;
        private string costFile = string.Empty;
        /// <summary>
        /// Insert and delete costs per group, replace costs per group pair; uint.MaxValue marks an
        /// entry not yet set.
        /// </summary>
        private UIntArray insertCostArray = new UIntArray();
        private UIntArray deleteCostArray = new UIntArray();
        private LazyLoadList<UIntArray> replaceCostArray = new LazyLoadList<UIntArray>();
        private uint minMatchingElements;
        private double maxMismatchFraction;
        /// <summary>
        /// Set to 1 in InitFields; the threshold is the allowed mismatch count times this.
        /// </summary>
        private uint minOperationCost;
        /// <summary>
        /// Highest path cost still counted as a match in the current search.
        /// </summary>
        private uint matchThresh;

        /// <summary>
        /// The minCost argument is stored as the minimum matching element count used by
        /// CalcMaxMisMatches; the cost tables are loaded during construction.
        /// </summary>
        public EditDistance(uint maxCost, uint minCost, double maxMismatchFrac, string costfileName)
        {
            this.maxDistance = maxCost;
            this.minMatchingElements = minCost;
            this.maxMismatchFraction = maxMismatchFrac;
            this.costFile = costfileName;
            this.InitFields();
        }

        /// <summary>
        /// Scans from firstPos and reports whether the phrase occurs with cost within the threshold
        /// and sufficient span; the best end and start are left in lastWordPos and firstWordPos.
        /// </summary>
        public bool IsAMatch(UIntArray sequence, UIntArray groupSeq, MasterPhrase masterPhrase, uint firstPos)
        {
            UIntArray conformWords = sequence;
            UIntArray masterWords = masterPhrase.Sequence;
            this.conformGroupSeq = groupSeq;
            this.masterGroupSeq = masterPhrase.GroupSequence;
            this.foundInColumn = false;

            uint fixedFirstWord = firstPos;

            // The window runs from firstPos to the sequence's last index; an empty sequence gives
            // last index 0.
            uint fixedLastWord = (uint)conformWords.GetSize();
            if (fixedLastWord > 0)
                fixedLastWord--;

            this.masterlastWord = (uint)masterWords.GetSize();
            if (this.masterlastWord > 0)
                this.masterlastWord--;

            matrix.SetSize(this.masterlastWord + 1, fixedLastWord - fixedFirstWord + 1);

            // For example, a 10-code phrase allowed 2 mismatches gives threshold 2.
            this.matchThresh = this.CalcMaxMisMatches(masterlastWord + 1) * this.minOperationCost;
            this.currentDistance = 0;
            // Starts above the threshold so the first in-threshold end gets recorded.
            this.smallestDistance = this.matchThresh + 1;
            // The scan stops after the last column, after a column whose every cell exceeds the
            // threshold, or once a match was found and the latest last-row cost has risen above
            // the threshold.
            for (uint cWordIndex = fixedFirstWord; cWordIndex <= fixedLastWord && !foundInColumn && (smallestDistance > this.matchThresh || currentDistance <= matchThresh); cWordIndex++)
            {
                this.conformWord = conformWords[(int)cWordIndex];
                this.foundInColumn = true;
                this.conformIndex = cWordIndex - fixedFirstWord;
                this.masterIndex = 0;
                while (this.masterIndex <= this.masterlastWord)
                {
                    this.masterWord = masterWords[(int)this.masterIndex];
                    this.DoOperation();
                    // A last-row cell ends a candidate if its cost does not exceed the best so far
                    // and it was not reached by an insert, which would end the match on an extra
                    // conform code.
                    if (this.masterIndex == this.masterlastWord
                            && this.currentDistance <= this.smallestDistance
                            && this.GetCellOperation(masterIndex, this.conformIndex) != EditOperation.EditInsert)
                    {
                        uint conformFirstWord = this.FindFirstWordIndex();
                        // A candidate whose traced start cell in the first master row is a delete
                        // is rejected; because the cost test uses <=, ties keep the later end.
                        if (this.GetCellOperation(0, conformFirstWord) != EditOperation.EditDelete)
                        {
                            this.smallestDistance = this.currentDistance;
                            this.lastWordPos = cWordIndex;
                            this.firstWordPos = conformFirstWord + fixedFirstWord;
                        }
                    }
                    this.masterIndex = this.masterIndex + 1;
                }
            }
            // For example, a 5-code phrase needs (uint)3.0 = 3, so a match from position 10 to 13
            // passes; the span counted is last minus first.
            uint requiredMasterPhraseCoverage = (uint)(masterPhrase.Sequence.GetSize() * 0.6);
            uint actualConfirmPhraseCoverage = this.lastWordPos - this.firstWordPos;
            return !(smallestDistance > this.matchThresh) && !(actualConfirmPhraseCoverage < requiredMasterPhraseCoverage);
        }

        /// <summary>
        /// Fills the whole matrix for the window, takes every local minimum of the last row within
        /// the threshold as a match end, and adds one ConformMatch per distinct start; returns
        /// whether any was found.
        /// </summary>
        public bool FindAllMatches(UIntArray sequence, UIntArray groupSeq, string tag, uint firstpos, MasterPhrase masterPhrase, LazyLoadList<ConformMatch> conformMatches)
        {
            UIntArray conformWords = sequence;
            UIntArray masterWords = masterPhrase.Sequence;
            bool foundMatch = false;
            this.conformGroupSeq = groupSeq;
            this.masterGroupSeq = masterPhrase.GroupSequence;
            this.smallCostArray.RemoveAll();
            this.lastWordPosArray.RemoveAll();
            this.firstWordPosArray.RemoveAll();

            uint fixedFirstWord = 0;
            if (firstpos == 0)
            {
                fixedFirstWord = 0;
            }
            else
            {
                // One column before the located first word is included in the window.
                fixedFirstWord = Math.Max(firstpos - 1, 0);
            }
            uint fixedLastWord = (uint)conformWords.GetSize();
            if (fixedLastWord > 0)
                fixedLastWord--;

            this.masterlastWord = (uint)masterWords.GetSize();
            if (this.masterlastWord > 0)
                this.masterlastWord--;
            matrix.SetSize(this.masterlastWord + 1, fixedLastWord - fixedFirstWord + 1);

            // Phrases tagged "U..." use threshold 0, so only zero-cost alignments match.
            this.matchThresh = masterPhrase.PhraseTag.StartsWith("U") ? 0 : (this.CalcMaxMisMatches(masterlastWord + 1) * this.minOperationCost);
            uint threshold = this.matchThresh;
            uint lastMatchingWord = 0;
            uint firstWord = fixedFirstWord;
            uint lastWord = fixedLastWord;
            uint cWordIndex = 0;

            // Must run before the scan below; it may shorten lastWord, and the scan then uses that
            // shortened end.
            this.FillMatrixForCostOperations(masterPhrase, conformWords, masterWords, firstWord, ref lastWord, ref lastMatchingWord, ref cWordIndex);

            this.FillCostArraysForMasterPhrases(ref foundMatch, firstWord, lastWord, threshold, ref cWordIndex);

            uint minimumFirstWordPos = 0;
            uint maximumCostSeq = 0;
            uint minCost = 0;
            uint actualLen = 0;
            for (int i = 0; i < this.firstWordPosArray.GetSize(); i++)
            {
                minimumFirstWordPos = firstWordPosArray[i];
                maximumCostSeq = this.lastWordPosArray[i];
                minCost = this.smallCostArray[i];
                // Length is inclusive: start 12 and end 15 give 4.
                actualLen = maximumCostSeq - minimumFirstWordPos + 1;
                ConformMatch match = new ConformMatch(masterPhrase, tag, minimumFirstWordPos, actualLen, minCost);
                match.EditSequence = string.Format("First = {0} Last = {1} Length = {2}", minimumFirstWordPos, maximumCostSeq, actualLen);
                conformMatches.Add(match);
            }
            return foundMatch;
        }

        private void InitFields()
        {
            this.smallestDistance = 0;
            this.currentDistance = 0;
            this.masterIndex = 0;
            this.conformIndex = 0;
            this.masterWord = 0;
            this.conformWord = 0;
            this.firstWordPos = 0;
            this.lastWordPos = 0;
            this.foundInColumn = false;
            this.minOperationCost = 1;
            this.matchThresh = 0;
            this.LoadCostFile();
        }

        /// <summary>
        /// Entries the file leaves unset, or all entries when there is no file or no N line, become
        /// cost 1 through the -1 wildcard calls below.
        /// </summary>
        private void LoadCostFile()
        {
            if (File.Exists(this.costFile))
            {
                PhraseFile pCost = new PhraseFile(this.costFile);
                // numGroups must be zero when an N line is processed, otherwise
                // ProcessCostFileLine throws.
                this.numGroups = 0;
                pCost.ReadTextAndProcess(this);
            }
            if (this.numGroups == 0)
            {
                // Ten groups are used when no group count was read.
                this.numGroups = 10;
                this.AllocCostArrays();
            }
            // With -1 wildcards these only write entries still at uint.MaxValue, so costs read
            // from the file are kept.
            this.SetCost(EditOperation.EditReplace, -1, -1, 1);
            this.SetCost(EditOperation.EditInsert, -1, 1);
            this.SetCost(EditOperation.EditDelete, -1, 1);
        }

        private EditOperation GetCellOperation(uint row, uint col)
        {
            return matrix.GetCell(row, col).Operation;
        }

        /// <summary>
        /// Walks back from the cursor cell along the stored operations: insert steps left, delete
        /// steps up, replace steps diagonally, or only up in row 0. The last column reached on a
        /// non-delete cell is the start, relative to the window; the walk ends at column 0 or when
        /// it leaves row 0.
        /// </summary>
        private uint FindFirstWordIndex()
        {
            int localMasterIndex = (int)this.masterIndex;
            int localConformIndex = (int)this.conformIndex;
            int conformFirstPos = localConformIndex;
            while (localMasterIndex >= 0 && localConformIndex > 0)
            {
                switch (this.GetCellOperation((uint)localMasterIndex, (uint)localConformIndex))
                {
                    case EditOperation.EditInsert: --localConformIndex;
                        break;
                    case EditOperation.EditDelete: --localMasterIndex;
                        break;
                    case EditOperation.EditReplace:
                        if (localMasterIndex > 0)
                        {
                            --localConformIndex;
                        }
                        --localMasterIndex;
                        break;
                }
                if (localMasterIndex >= 0 && GetCellOperation((uint)localMasterIndex, (uint)localConformIndex) != EditOperation.EditDelete)
                {
                    conformFirstPos = localConformIndex;
                }
            }
            return (uint)conformFirstPos;
        }

        /// <summary>
        /// Fills the cursor cell with the cheapest of replace from the diagonal, insert from the
        /// left and delete from above, using tie rules that favour insert and restrict delete.
        /// </summary>
        private void DoOperation()
        {
            uint conformGroup = this.conformGroupSeq[(int)conformIndex];
            uint masterGroup = this.masterGroupSeq[(int)masterIndex];

            // At row or column 0 the minus one wraps to uint.MaxValue, which GetCellCost treats as
            // a virtual border.
            uint cost1 = this.GetCellCost(masterIndex - 1, conformIndex - 1) + this.GetEditCost(EditOperation.EditReplace, this.conformWord, conformGroup, this.masterWord, masterGroup);
            uint cost2 = this.GetCellCost(masterIndex, conformIndex - 1) + this.GetEditCost(EditOperation.EditInsert, this.conformWord, conformGroup, 0, 0);
            uint cost3 = this.GetCellCost(masterIndex - 1, conformIndex) + this.GetEditCost(EditOperation.EditDelete, this.masterWord, masterGroup, 0, 0);
            uint min = 0;
            EditOperation editOp = EditOperation.EditNull;

            // Delete is allowed only below the first master row, and in the last row only when the
            // group sequence's upper bound is at most conformIndex + 1.
            bool isLocationInValidated = (this.masterIndex != this.masterlastWord || this.conformGroupSeq.GetUpperBound() <= (conformIndex + 1))
                && (this.masterIndex != 0);    // Not first iteration

            // Insert wins when strictly cheaper than replace, or equal to it outside row 0, and no
            // dearer than delete unless delete is disallowed; for example, cost1 = cost2 = 1 in
            // row 0 picks replace.
            if ((cost2 < cost1 || (cost2 == cost1 && this.masterIndex != 0)) && (cost2 <= cost3 || !isLocationInValidated))
            {
                min = cost2;
                editOp = EditOperation.EditInsert;
            }
            else if (cost3 < cost1 && isLocationInValidated)
            {
                min = cost3;
                editOp = EditOperation.EditDelete;
            }
            else
            {
                min = cost1;
                editOp = EditOperation.EditReplace;
            }
            // Any in-threshold cell clears foundInColumn, which IsAMatch sets to true before each
            // column.
            if (min <= this.matchThresh)
                this.foundInColumn = false;
            this.currentDistance = min;

            Cell cell = this.matrix.GetCell(masterIndex, this.conformIndex);
            cell.Cost = min;
            cell.Operation = editOp;
        }

        /// <summary>
        /// Identical codes replace for free whatever their groups; other replaces cost by conform
        /// group then master group, inserts by conform group and deletes by master group.
        /// </summary>
        private uint GetEditCost(EditOperation editOperation, uint cWord, uint cGroup, uint mWord, uint mGroup)
        {
            switch (editOperation)
            {
                case EditOperation.EditReplace:
                    {
                        if (cWord == mWord)
                        {
                            return 0;
                        }
                        return this.GetCost(editOperation, cGroup, mGroup);
                    }
                case EditOperation.EditInsert:
                    {
                        return this.GetCost(editOperation, cGroup, 0);
                    }
                case EditOperation.EditDelete:
                    {
                        return this.GetCost(editOperation, mGroup, 0);
                    }
                default:
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Reads the cost tables; for replace, the third argument is the master group passed in by
        /// GetEditCost.
        /// </summary>
        private uint GetCost(EditOperation editOperation, uint cGroup, uint mWord)
        {
            switch (editOperation)
            {
                case EditOperation.EditReplace:
                    {
                        return this.replaceCostArray[(int)cGroup][(int)mWord];
                    }
                case EditOperation.EditInsert:
                    {
                        return this.insertCostArray[(int)cGroup];
                    }
                case EditOperation.EditDelete:
                    {
                        return this.deleteCostArray[(int)cGroup];
                    }
                default:
                    {
                        return 1;
                    }
            }
        }

        private uint GetCellCost(uint row, uint col)
        {
            // The row above the matrix costs 0, so a match may start at any conform column for
            // free; this is checked first, so the corner cell is 0 too.
            if (row == uint.MaxValue)
            {
                return 0;
            }
            // The column left of the window costs threshold + 1, so no path entering from there
            // can be accepted.
            if (col == uint.MaxValue)
            {
                return (this.matchThresh + 1);
            }
            // Past the matrix, as when the next-column lookup runs off its last column, the
            // threshold itself is returned.
            if (row > this.matrix.Rows - 1 || col > this.matrix.Cols - 1)
            {
                return this.matchThresh;
            }
            return matrix.GetCell(row, col).Cost;
        }

        public uint CalcMaxMisMatches(uint phraseLength)
        {
            // For example, length 10, minimum match 3, fraction 0.2 and cap 5 give min(7,
            // (uint)2.35 = 2) = 2, then min(5, 2) = 2.
            return Math.Min(this.maxDistance, Math.Max(0, Math.Min(phraseLength - this.minMatchingElements, (uint)((phraseLength * this.maxMismatchFraction) + 0.35))));
        }

        public void ProcessCostFileLine(LazyLoadList<string> wordCodes)
        {
            char line_type = wordCodes[0][0];
            switch (line_type)
            {
                case 'N':
                case 'n':
                    {
                        if (this.numGroups != 0)
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        // TryParse writes straight into numGroups, which is 0 after a failed
                        // parse.
                        if (!int.TryParse(wordCodes[1], out this.numGroups))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        this.AllocCostArrays();
                        break;
                    }
                case 'R':
                case 'r':
                    {
                        if ((this.numGroups <= 0) || (wordCodes.Count != 4))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        int gNumber = 0;
                        int gNumber2 = 0;
                        int cost = 0;
                        if (!int.TryParse(wordCodes[1], out gNumber)
                            || !int.TryParse(wordCodes[2], out gNumber2)
                            || !int.TryParse(wordCodes[3], out cost))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        // Passing -1 as a group applies the cost to every group on that side;
                        // replace entries already set are left unchanged, so the first line for a
                        // pair wins.
                        this.SetCost(EditOperation.EditReplace, gNumber, gNumber2, cost);
                        break;
                    }
                case 'I':
                case 'i':
                    {
                        if ((this.numGroups <= 0) || (wordCodes.Count != 3))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        int gNumber = 0;
                        int cost = 0;
                        if (!int.TryParse(wordCodes[1], out gNumber) || !int.TryParse(wordCodes[2], out cost))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        // Insert and delete costs for a named group overwrite any earlier value,
                        // so the last line wins.
                        this.SetCost(EditOperation.EditInsert, gNumber, cost);
                        break;
                    }
                case 'D':
                case 'd':
                    {
                        if ((this.numGroups <= 0) || (wordCodes.Count != 3))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        int gNumber = 0;
                        int cost = 0;
                        if (!int.TryParse(wordCodes[1], out gNumber) || !int.TryParse(wordCodes[2], out cost))
                        {
                            throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                                PhraseEngineRawStatus.InvalidNumberOfGroups);
                        }
                        this.SetCost(EditOperation.EditDelete, gNumber, cost);
                        break;
                    }
                default:
                    {
                        throw new PhraseEngineException("The NumGroups specified was invalid (< 1 or not an integer)",
                            PhraseEngineRawStatus.InvalidNumberOfGroups);
                    }
            }
        }

        /// <summary>
        /// Group -1 fills every still-unset insert or delete entry; a named group is overwritten;
        /// other operations are ignored.
        /// </summary>
        private void SetCost(EditOperation editOperation, int group1, int cost)
        {
            UIntArray uIntArray = null;
            if (editOperation == EditOperation.EditInsert)
                uIntArray = this.insertCostArray;
            else if (editOperation == EditOperation.EditDelete)
                uIntArray = this.deleteCostArray;

            if (uIntArray != null)
            {
                if (group1 == -1)
                {
                    for (int i = 0; i < this.numGroups; i++)
                        if ((int)uIntArray[i] < 0)
                            uIntArray[i] = (uint)cost;
                }
                else
                {
                    uIntArray[group1] = (uint)cost;
                }
            }
        }

        /// <summary>
        /// Replace cost setter where -1 for either group means every group on that side; only
        /// entries still at uint.MaxValue are written.
        /// </summary>
        private void SetCost(EditOperation editOperation, int group1, int group2, int cost)
        {
            if (group1 == -1)
            {
                if (group2 == -1)
                {
                    for (int i = 0; i < this.numGroups; i++)
                    {
                        for (int j = 0; j < this.numGroups; j++)
                        {
                            UIntArray uIntArray = this.replaceCostArray[i];
                            if ((int)uIntArray[j] < 0)
                                uIntArray[j] = (uint)cost;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < this.numGroups; i++)
                    {
                        UIntArray uIntArray = this.replaceCostArray[i];
                        if ((int)uIntArray[group2] < 0)
                            uIntArray[group2] = (uint)cost;
                    }
                }
            }
            else
            {
                if (group2 == -1)
                {
                    for (int i = 0; i < this.numGroups; i++)
                    {
                        UIntArray uIntArray = this.replaceCostArray[group1];
                        if ((int)uIntArray[i] < 0)
                            uIntArray[i] = (uint)cost;
                    }
                }
                else
                {
                    UIntArray uIntArray = this.replaceCostArray[group1];
                    if ((int)uIntArray[group2] < 0)
                        uIntArray[group2] = (uint)cost;
                }
            }
        }

        /// <summary>
        /// Adds numGroups entries at uint.MaxValue to each table, marking every entry as unset.
        /// </summary>
        private void AllocCostArrays()
        {
            for (int i = 0; i < this.numGroups; i++)
            {
                this.insertCostArray.Add(uint.MaxValue);
                this.deleteCostArray.Add(uint.MaxValue);
            }
            for (int i = 0; i < this.numGroups; i++)
            {
                UIntArray groupArray = new UIntArray();
                for (int j = 0; j < this.numGroups; j++)
                {
                    groupArray.Add(uint.MaxValue);
                }
                this.replaceCostArray.Add(groupArray);
            }
        }

        /// <summary>
        /// Fills the matrix row by row for the window, setting the cursor fields before each
        /// DoOperation.
        /// </summary>
        private void FillMatrixForCostOperations(MasterPhrase masterPhrase, UIntArray conformWords, UIntArray masterWords, uint firstWord, ref uint lastWord, ref uint lastMatchingWord, ref uint conformWordIndex)
        {
            for (masterIndex = 0; masterIndex <= masterlastWord; masterIndex++)
            {
                masterWord = masterWords[(int)masterIndex];
                for (conformWordIndex = firstWord; conformWordIndex <= lastWord; conformWordIndex++)
                {
                    conformWord = conformWords[(int)conformWordIndex];
                    conformIndex = conformWordIndex - firstWord;

                    // In row 0, remembers the last conform position whose code occurs anywhere in
                    // the phrase.
                    if (masterIndex == 0 && masterPhrase.Sequence.Contains(conformWord))
                    {
                        lastMatchingWord = conformWordIndex;
                    }
                    this.DoOperation();
                }
                if (masterIndex == 0)
                {
                    // Later rows stop one phrase length past that position: a 4-code phrase whose
                    // last hit is at 20 limits them to column 24; with no hit the limit is
                    // masterlastWord + 1.
                    lastWord = Math.Min(lastWord, lastMatchingWord + masterlastWord + 1);
                }
            }
        }

        /// <summary>
        /// Scans the last master row for local cost minima within the threshold, tracking the
        /// previous and next cell costs; prevCost starts at threshold + 1, so the first column only
        /// has to be within the threshold.
        /// </summary>
        private void FillCostArraysForMasterPhrases(ref bool foundMatch, uint firstWord, uint lastWord, uint threshold, ref uint conformWordIndex)
        {
            masterIndex = masterlastWord;
            uint prevCost = threshold + 1;
            conformWordIndex = firstWord;
            currentDistance = this.GetCellCost(masterlastWord, 0);
            while (conformWordIndex <= lastWord)
            {
                // FindFirstWordIndex reads conformIndex and masterIndex, so both must be set
                // before the traceback.
                conformIndex = conformWordIndex - firstWord;
                uint nextCost = this.GetCellCost(masterlastWord, conformWordIndex - firstWord + 1);
                // An end qualifies when it is within the threshold, not above the previous cost,
                // and not above the next cost unless it is the final column.
                if (((currentDistance <= threshold) && (currentDistance <= prevCost))
                     && ((currentDistance <= nextCost) || (conformWordIndex == lastWord)))
                {
                    if (this.GetCellOperation(masterlastWord, conformWordIndex - firstWord) != EditOperation.EditInsert)
                    {
                        uint calculatedFirstWordPos = this.FindFirstWordIndex() + firstWord;
                        // An end that traces back to an already recorded start replaces that entry
                        // when it is no dearer, so ties keep the later end; the three lists stay
                        // aligned by index.
                        int foundAtIndex = this.firstWordPosArray.IndexOf(calculatedFirstWordPos);
                        if (foundAtIndex != -1)
                        {
                            if (currentDistance <= this.smallCostArray[foundAtIndex])
                            {
                                this.smallCostArray[foundAtIndex] = currentDistance;
                                this.lastWordPosArray[foundAtIndex] = conformWordIndex;
                            }
                            // foundMatch is set both when a start repeats and when a new one is
                            // added.
                            foundMatch = true;
                        }
                        else
                        {
                            this.smallCostArray.Add(currentDistance);
                            this.lastWordPosArray.Add(conformWordIndex);
                            this.firstWordPosArray.Add(calculatedFirstWordPos);
                            foundMatch = true;
                        }
                    }
                }
                prevCost = currentDistance;
                currentDistance = nextCost;
                conformWordIndex = conformWordIndex + 1;
            }
        }
    }
}
