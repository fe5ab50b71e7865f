/*
 * Loads an instrument configuration model from an XML file after checking that the instrument
 * type, the model enum and the requested type fit together. It also saves any of the five model
 * types back to XML through XML_IO.
 */
using System;
using System.Xml.Serialization;
using BraretecInstrumentEepromModels5;
using LanvoTor;
using BraretecInstrumentEepromModels3;

namespace BrisaNex
{
    public static class BraretecConfigDBAcessor
    {
        /// <summary>
        /// The model enum only gates the call, and the type deserialized is always T. For a thermal
        /// instrument, either G5 or G5Dual reads the file as whichever of G5DualProduct or
        /// G5EepromModel T names.
        /// </summary>
        public static T Create<T>(BraretecInstrumentType instrumentType, BraretecInstrumentModel model, string xmlDataPath)
        {
            // Keeps default(T) only until a switch case assigns it; every other path throws.
            T configModel = default(T);
            if (instrumentType == BraretecInstrumentType.BraretecThermal)
            {
                
                
                if (typeof(T) != typeof(BraretecInstrumentEepromModels2.G5DualProduct) && (typeof(T) != typeof(BraretecInstrumentEepromModels1.G5EepromModel)))
                {
                    throw new System.ArgumentException("Not a PressuProduct template", "T");
                }

                switch (model)
                {
                    case BraretecInstrumentModel.G5:
                        // Errors from reading or parsing the file, such as a missing file, reach
                        // the caller unchanged.
                        XML_IO.DeserializeFromXML<T>(out configModel, xmlDataPath);
                        return configModel;
                    case BraretecInstrumentModel.G5Dual:
                        XML_IO.DeserializeFromXML<T>(out configModel, xmlDataPath);
                        return configModel;
                    default:
                        throw new System.ArgumentException("Thermal Instrument Model can only be G5 or G5Dual", "model");
                }
            }
            else
            {
                if(instrumentType == BraretecInstrumentType.BraretecDifFPressure)
                {
                    // Differential pressure accepts PressureProduct, V3PressureProduct and
                    // F4PressureProduct as T with any of OAM2A, OAM2B, V3 or F4, in any pairing.
                    if ((typeof(T) != typeof(BraretecInstrumentEepromModels3.PressureProduct)) && (typeof(T) != typeof(LanvoTor.V3PressureProduct))
                        && (typeof(T) != typeof(BraretecInstrumentEepromModels5.F4PressureProduct)))
                    {
                        throw new System.ArgumentException("Not a PressureProduct template", "T");
                    }
                    switch (model)
                    {
                        case BraretecInstrumentModel.OAM2A:
                        case BraretecInstrumentModel.OAM2B:
                            XML_IO.DeserializeFromXML<T>(out configModel, xmlDataPath);
                            return configModel;
                        case BraretecInstrumentModel.V3:
                            XML_IO.DeserializeFromXML<T>(out configModel, xmlDataPath);
                            return configModel;
                        case BraretecInstrumentModel.F4:
                            XML_IO.DeserializeFromXML<T>(out configModel, xmlDataPath);
                            return configModel;
                        default:
                            throw new System.ArgumentException("Differential Pressure Instrument Model can only be OAM2B or V3", "model");
                    }
                }
                else
                {
                    // Any instrument type other than these two is refused before the file is
                    // touched.
                    throw new System.ArgumentException("Instrument Model can only be Thermal or Differential Pressure", "instrumentType");
                }
            }
        }

        /// <summary>
        /// Writes the model to xmlDbPath, and SerializeToXML creates a missing directory. Every
        /// failure, including the unsupported-type check below, is rethrown as a plain Exception
        /// whose message carries the original message, so callers cannot catch by specific type.
        /// </summary>
        public static void Save<T>(T instrumentData, string xmlDbPath)
        {
            try
            {
                if ((typeof(T) == typeof(BraretecInstrumentEepromModels3.PressureProduct)) || (typeof(T) == typeof(BraretecInstrumentEepromModels1.G5EepromModel))
                    || (typeof(T) == typeof(BraretecInstrumentEepromModels2.G5DualProduct)) || (typeof(T) == typeof(LanvoTor.V3PressureProduct))
                    || (typeof(T) == typeof(BraretecInstrumentEepromModels5.F4PressureProduct)))
                {

                    XML_IO.SerializeToXML<T>(instrumentData, xmlDbPath);
                }
                else
                {
                    throw new System.ArgumentException("Only OAM2B, G5, G5Dual and V3s are supported currently!", "instrumentData");
                }
            }
            catch(Exception ex)
            {
                throw new Exception("Trouble saving instrument configuration! Detail: " + ex.Message);
            }
        }
    }
}
