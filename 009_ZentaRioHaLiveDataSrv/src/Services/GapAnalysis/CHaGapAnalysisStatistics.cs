/*
 * Aligns a sensor series and a model series onto one shared, time-ordered set of timestamps by
 * linear interpolation, then computes gap statistics between them. Interpolation replaces both
 * Data arrays in place with equal-length series. GapStatistics pairs the two series by exact
 * timestamp, so it is meant to run after Interpolation on the same data. It writes all its results
 * into the CHaGapSummaryInfo passed in and returns nothing.
 */
using ZentaRio.HaLiveDataSrv.Models;
using ZentaRio.HaLiveDataSrv.Models.GapAnalysis;

namespace ZentaRio.HaLiveDataSrv.Services.GapAnalysis
{
    public class CHaGapAnalysisStatistics
    {
        /// <summary>
        /// Interpolation sensorData and modelData
        /// </summary>
        public void Interpolation(CHaSensorData sensorData, CHaModelData modelData)
        {
            // Union drops duplicate timestamps, so each time from either series appears once in
            // the loop, in ascending order.
            var priorDateList = sensorData.Data.OrderBy(s => s.DateTime).Select(s => s.DateTime)
                .Union(sensorData.Data.Select(s => s.DateTime).Union(modelData.Data.Select(m => m.DateTime)))
                .OrderBy(d => d);

            // Sorting is needed because LastOrDefault and FirstOrDefault below find the nearest
            // earlier and later points only when the array is in time order.
            sensorData.Data = sensorData.Data.OrderBy(sd => sd.DateTime).ToArray();
            modelData.Data = modelData.Data.OrderBy(md => md.DateTime).ToArray();

            IList<CHaDateTimeValue> interpSensorData = new List<CHaDateTimeValue>();
            IList<CHaDateTimeValue> interModelData = new List<CHaDateTimeValue>();
            foreach (var time in priorDateList)
            {
                // Stays 0 when the sensor series is empty, because then neither neighbour exists.
                var value = 0.0;
                if (sensorData.Data.Where(sd => sd.DateTime == time).Count() == 0)
                {
                    var priorSensor = sensorData.Data.LastOrDefault(sd => sd.DateTime < time);

                    var nextSensor = sensorData.Data.FirstOrDefault(sd => sd.DateTime > time);

                    if (priorSensor is not null || nextSensor is not null)
                    {
                        // Before the first or after the last sensor point, the nearest end value
                        // is held flat instead of extrapolated.
                        if (priorSensor is null)
                        {
                            value = nextSensor.Value;
                        }
                        else if (nextSensor is null)
                        {
                            value = priorSensor.Value;
                        }
                        else
                        {
                            // Linear interpolation by elapsed ticks. With the prior point at 10:00
                            // = 2, the next at 10:10 = 6 and time 10:05, the result is 5/10 of 4
                            // plus 2, which is 4. The long tick count is multiplied by a double,
                            // so the division is floating point.
                            value = (time - priorSensor.DateTime).Ticks * (nextSensor.Value - priorSensor.Value) / (nextSensor.DateTime - priorSensor.DateTime).Ticks + priorSensor.Value;
                        }
                    }
                }
                else
                {
                    // With duplicate timestamps, the first one in sorted order wins, because
                    // OrderBy is stable and keeps their input order.
                    value = sensorData.Data.Where(s => s.DateTime == time).First().Value;
                }

                interpSensorData.Add(new CHaDateTimeValue() { DateTime = time, Value = value });

                // Same steps as for the sensor series, applied to the model series.
                var modelValue = 0.0;
                if (modelData.Data.Where(md => md.DateTime == time).Count() == 0)
                {

                    var priorModelData = modelData.Data.LastOrDefault(md => md.DateTime < time);

                    var nextModelData = modelData.Data.FirstOrDefault(md => md.DateTime > time);

                    if (priorModelData is not null || nextModelData is not null)
                    {
                        if (priorModelData is null)
                        {
                            modelValue = nextModelData.Value;
                        }
                        else if (nextModelData is null)
                        {
                            modelValue = priorModelData.Value;
                        }
                        else
                        {
                            modelValue = (time - priorModelData.DateTime).Ticks * (nextModelData.Value - priorModelData.Value) / (nextModelData.DateTime - priorModelData.DateTime).Ticks + priorModelData.Value;
                        }
                    }
                }
                else
                {

                    modelValue = modelData.Data.Where(md => md.DateTime == time).First().Value;
                }

                interModelData.Add(new CHaDateTimeValue() { DateTime = time, Value = modelValue });
            }

            // Both arrays now hold one entry per shared timestamp, so their lengths match.
            sensorData.Data = interpSensorData.ToArray();
            modelData.Data = interModelData.ToArray();

        }

        /// <summary>
        /// cal statistics
        /// </summary>
        public void GapStatistics(CHaGapSummaryInfo summaryInfo)
        {
            // 计算差分
            var diffData = from sd in summaryInfo.SensorData.Data
                           join md in summaryInfo.ModelData.Data
                           on sd.DateTime equals md.DateTime
                           into temp
                           from md in temp.DefaultIfEmpty()
                           select new CHaDateTimeValue()
                           {
                               DateTime = sd.DateTime,
                               Value = Math.Abs(md.Value- sd.Value)
                           };

            // diffData is a deferred query, so each aggregate below re-runs the join. Each element
            // is the absolute model-minus-sensor gap at a sensor timestamp. Max, Min and Average
            // throw on an empty sensor series.
            summaryInfo.Max = diffData.Max(d => d.Value);

            summaryInfo.Min = diffData.Min(d => d.Value);

            summaryInfo.Avg = diffData.Average(d => d.Value);

            // Largest gap relative to the sensor value at the same time, as a percent, with points
            // whose sensor value is 0 counted as 0. A gap of 2 at a sensor value of 8 gives 25.
            summaryInfo.PercentMax = (from dd in diffData
                                      join sd in summaryInfo.SensorData.Data
                                      on dd.DateTime equals sd.DateTime
                                      into temp
                                      from sd in temp.DefaultIfEmpty()
                                      select new CHaDateTimeValue()
                                      {
                                          DateTime = sd.DateTime,
                                          Value = sd.Value == 0 ? 0 : (dd.Value / sd.Value)
                                      }
                                      ).Max(d => d.Value) * 100;
            summaryInfo.PercentMin = (from dd in diffData
                                      join sd in summaryInfo.SensorData.Data
                                      on dd.DateTime equals sd.DateTime
                                      into temp
                                      from sd in temp.DefaultIfEmpty()
                                      select new CHaDateTimeValue()
                                      {
                                          DateTime = sd.DateTime,
                                          Value = sd.Value == 0 ? 0 : (dd.Value / sd.Value)
                                      }
                                      ).Min(d => d.Value) * 100;
            // Ratio of the mean gap to the mean sensor value, not the mean of the per-point
            // ratios.
            summaryInfo.PercentAvg = diffData.Average(d => d.Value) / summaryInfo.SensorData.Data.Average(sd => sd.Value) * 100;

            // Population standard deviation: the squared distances from Avg are divided by the
            // count, not by the count minus one.
            var stdDiffData = diffData.Sum(d => (d.Value - summaryInfo.Avg) * (d.Value - summaryInfo.Avg));
            summaryInfo.StdDev = Math.Sqrt(stdDiffData / diffData.Count());
            // Standard deviation of the gaps relative to their mean, in percent.
            summaryInfo.PercentStdDev = summaryInfo.StdDev / summaryInfo.Avg * 100;
            // Root mean square of the gaps: gaps of 3 and 4 give sqrt((9+16)/2), about 3.54.
            summaryInfo.RMSD = Math.Sqrt(diffData.Select(diff => new CHaDateTimeValue()
            {
                DateTime = diff.DateTime,
                Value = diff.Value * diff.Value
            }).Average(d => d.Value));
            // RMSD as a percent of the sensor range: an RMSD of 0.5 over a range of 10 gives 5.
            summaryInfo.NRMSD = summaryInfo.RMSD / (summaryInfo.SensorData.Data.Max(d => d.Value) - summaryInfo.SensorData.Data.Min(d => d.Value)) * 100;

            var diffDataSqrtSum = Math.Sqrt(diffData.Sum(d => d.Value * d.Value));

            var avgSensorData = summaryInfo.SensorData.Data.Average(d => d.Value);

            var avgDiffDataSum = summaryInfo.SensorData.Data.Sum(d => (d.Value - avgSensorData) * (d.Value - avgSensorData));
            // Square root of the summed squared gaps over the square root of the summed squared
            // sensor deviations from their mean. A result of 0 means the model equals every sensor
            // point.
            summaryInfo.RSR = diffDataSqrtSum / Math.Sqrt(avgDiffDataSum);
        }
    }
}
