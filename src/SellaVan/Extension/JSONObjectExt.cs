/*
 * Converts a parsed JSONObject into nested Hashtable and ArrayList values. ParseData walks an
 * object's parallel keys and list and hands arrays to ParseArrayData. ParseArrayData converts
 * objects inside arrays back through ParseData and handles nested arrays by calling itself.
 */
using System.Collections;

namespace SellaVan.Extension
{
    public static class JSONObjectExt
    {
        public static Hashtable ToHashtable(this JSONObject json)
        {
            return ParseData(json);
        }

        private static Hashtable ParseData(JSONObject content)
        {
            // Values of any type without a case here are skipped, so their keys are absent from
            // the result, and Hashtable.Add throws on a repeated key.
            Hashtable field = new Hashtable();
            for (int i = 0; i < content.list.Count; i++)
            {
                JSONObject subContent = content.list[i];
                switch (subContent.type)
                {
                    case JSONObject.Type.STRING:
                        field.Add(content.keys[i], content.list[i].str);
                        break;
                    case JSONObject.Type.DECIMAL:
                        field.Add(content.keys[i], (float)content.list[i].n);
                        break;
                    case JSONObject.Type.INT:
                        // An integer such as "error":0 is stored as the int from iVal, which is
                        // what a later (int) unboxing cast on that entry needs.
                        field.Add(content.keys[i], content.list[i].iVal);
                        break;
                    // A nested object field is stored as the JSONObject itself, not converted;
                    // only objects inside arrays become Hashtables.
                    case JSONObject.Type.OBJECT:
                        field.Add(content.keys[i], content.list[i]);
                        break;
                    case JSONObject.Type.ARRAY:
                        ArrayList subData = ParseArrayData(content.list[i]);
                        field.Add(content.keys[i], subData);
                        break;
                }
            }

            return field;
        }

        private static ArrayList ParseArrayData(JSONObject arrayContent)
        {
            ArrayList arrayField = new ArrayList();

            for (int i = 0; i < arrayContent.list.Count; i++)
            {
                JSONObject subContent = arrayContent.list[i];

                switch (subContent.type)
                {
                    case JSONObject.Type.STRING:
                        {
                            arrayField.Add(subContent.str);
                            break;
                        }
                    case JSONObject.Type.DECIMAL:
                        {
                            // Decimals inside arrays are added as n, without the float cast used
                            // for object fields.
                            arrayField.Add(subContent.n);
                            break;
                        }
                    case JSONObject.Type.INT:
                        {
                            arrayField.Add(subContent.iVal);
                            break;
                        }
                    case JSONObject.Type.OBJECT:
                        {
                            Hashtable subField = ParseData(subContent);
                            arrayField.Add(subField);
                            break;
                        }
                    case JSONObject.Type.ARRAY:
                        {
                            Hashtable subField = new Hashtable();
                            // A nested array is wrapped in a one-entry Hashtable keyed by its
                            // index, as an array has no keys.
                            subField.Add(i, ParseArrayData(subContent));
                            arrayField.Add(subField);
                            break;
                        }
                    default:
                        {
                            // Any other element type is kept as its JSON text from ToString.
                            arrayField.Add(subContent.ToString());
                            break;
                        }
                }
            }

            return arrayField;
        }
    }
}
