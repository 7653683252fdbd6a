/*
 * Loads chromatograms from a LabSolutions data file and serves them to the editor as an
 * IDataReader. ReadSample opens the file and lists the mass-spectrometry events it holds. For each
 * event it builds an m/z transition, fetches that event's compound result and chromatogram, and
 * passes them to ReadConpoundData. ReadConpoundData converts the points and labels the compound
 * with the text GenerateID builds. Any exception during loading makes ReadSample print the message
 * and return null instead of a Sample.
 */
using Reifycs.Hive.DataAccess;
using Reifycs.Hive.DataAccess.Quan;
using Shimadzu.LabSolutions.IO;
using Shimadzu.LabSolutions.IO.Data;
using Shimadzu.LabSolutions.IO.Generic;
using Shimadzu.LabSolutions.IO.Generic.Param;
using Shimadzu.LabSolutions.IO.Generic.Param.MS;
using Shimadzu.LabSolutions.IO.XMLQuantitative;
using System;
using System.Collections.Generic;
using System.IO;

namespace ComponentAnalysisEditor
{
    class LcdDataReader : IDataReader
    {
        public string name_b = "";
        public Sample ReadSample(string filePath)//読み込み広域ループ
        {
            //Step2 LCDから読み込み
            string sampleName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            List<CompoundData> compoundDataList = new List<CompoundData>();
            try
            {
                //指定したファイルが存在しなかったらExceptionを吐く
                if (!File.Exists(filePath)) throw new FileNotFoundException();

                // ドキュメントインスタンスを生成
                var data = new DataObject();
                // A load result other than SUCCESS is turned into an exception so that it ends in
                // the catch below and the method returns null.
                if (data.IO.LoadData(filePath) != IoModuleResult.SUCCESS) throw new InvalidDataException();
                //クロマトグラムから必要なデータを取得する
                List<MassEventInfo> massParameter = null;
                data.MS.Parameters.GetEventInfo(out massParameter);

                CompoundData cmpData = null;
                //イベントの数繰り返し
                foreach (MassEventInfo eventInfo in massParameter)
                {
                    //Mass Rawを取得
                    int startMassRaw = 0;
                    int endMassRaw = 0;
                    // The raw mass range is looked up per segment and event, then stored in the
                    // transition next to the event's own m/z values.
                    data.MS.Parameters.GetMassRawRange(ref startMassRaw, ref endMassRaw,
                        eventInfo.Segment, eventInfo.Event);

                    //クロマトグラムの取得
                    MzTransition mz = new MzTransition();
                    mz.Segment = eventInfo.Segment;
                    mz.Event = eventInfo.Event;
                    mz.StartMass = eventInfo.StartMz;
                    mz.StartMassRaw = startMassRaw;
                    mz.EndMass = -eventInfo.EndMz;
                    mz.EndMassRaw = endMassRaw;
                    mz.Channel = eventInfo.Channel;

                    //化合物リストを取得
                    MassCompoundResults massResult;
                    data.Quantitative.MS.GetCompoundTableAndResult(out massResult, eventInfo);
                    MassChromatogramObject massChrom;
                    // An event whose chromatogram can't be fetched is skipped with continue and
                    // adds no compound.
                    if (data.MS.Chromatogram.GetChromatogrambyEvent(out massChrom, mz, true, false) != IoModuleResult.SUCCESS)
                        continue;

                    // The id comes from the list count, so skipped events leave no gaps. For
                    // example, the third compound added gets 3 here, which ReadConpoundData turns
                    // back into the 0-based id 2.
                    short compId = (short)(compoundDataList.Count + 1);
                    cmpData = ReadConpoundData(massChrom, eventInfo, massResult,compId);
                    if (cmpData != null)
                    {
                        compoundDataList.Add(cmpData);
                    }
                }
            }
            catch (Exception e)
            {

                // On any failure the caller receives null and must check for it.
                System.Console.WriteLine("Failure LoadSample():" + e.Message);
                return null;
            }
            Sample sample = new Sample(sampleName, compoundDataList);
            sample.UpdateMap();
            return sample;
        }

        /// <summary>
        /// The label is the compound name plus a space, or nothing when there is no compound
        /// result, followed by "##" and the GenerateID text. The Compound gets the 0-based id
        /// compId - 1.
        /// </summary>
        private CompoundData ReadConpoundData(MassChromatogramObject massChrom, MassEventInfo eventInfo, MassCompoundResults massResult ,short compId) 
        {
            //化合物名と化合物のIDをリスト化する
            string compName = "";
            // With no compound result the label starts with "##". SimpleAreaReader derives a
            // default comment only when "##" is found after the first character, so such a
            // compound gets none. A name such as "Caffeine" gives "Caffeine ##…", and the reader
            // trims the trailing space.
            if (massResult != null)
                compName = massResult.Name + " ";
            int massRet= compId-1;

            Arction.Wpf.Charting.SeriesPoint[] data = null;
            data = new Arction.Wpf.Charting.SeriesPoint[massChrom.RetTimeList.Length];

            compName = compName + "##" +GenerateID(eventInfo);
            
            // RetTimeList and ChromIntList are read at the same index, so they must have the same
            // length. X is the retention value divided by 60000, so 90000 becomes 1.5.
            for (int i = 0; i < massChrom.RetTimeList.Length; i++)
            {
                data[i] = new Arction.Wpf.Charting.SeriesPoint();
                data[i].X = ((double)massChrom.RetTimeList[i] / 60000);
                data[i].Y = (massChrom.ChromIntList[i]);
            }
            CompoundData cmpData = new CompoundData(new Compound(compName, massRet))
            {
                SeriesPoints = data
            };
            return cmpData;
        }
       
        /// <summary>
        /// StartMz and EndMz are divided by 10000, so 1951000 becomes 195.1. CE is floored, so 25.7
        /// becomes "25". The Q1=, Q3= and CE= tokens are the ones SimpleAreaReader looks for when
        /// it splits the label on spaces.
        /// </summary>
        private string GenerateID(MassEventInfo eventInfo)//ID名を生成
        {
            double q1 = ((double)eventInfo.StartMz / 10000);
            double q3 = ((double)eventInfo.EndMz / 10000);
            return eventInfo.AnalysisMode.ToString() + " Q1=" + q1.ToString() + " Q3=" + q3.ToString()
                + " Channel=" + eventInfo.Channel.ToString() + " CE=" + Math.Floor(eventInfo.CE).ToString();
        }
    }
}
