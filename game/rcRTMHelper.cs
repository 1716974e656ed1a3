/*
 * Looks up Unity layer indices by name and caches them, and formats time as Unix seconds or as an
 * hours:minutes:seconds string. Each layer property does its lookup on first read and keeps the
 * result in its static backing field.
 */
using System;
using UnityEngine;

public class rcRTMHelper{
    /// <summary>
    /// A value of -1 means "not yet looked up". NameToLayer also returns -1 for an unknown layer
    /// name, so a missing layer is looked up again on every read.
    /// </summary>
    static int p_layerNGUI_Screen   = -1;
    static int p_layerNGUI_MicroGame= -1;
    static int p_layerNGUI_Spare1   = -1;
    static int p_layerNGUI_Spare2   = -1;
    static int p_layer3DNGUI        = -1;
    static int p_layerVehicle       = -1;
    public static int layerNGUI_Screen{
        get{
            if(p_layerNGUI_Screen < 0)
            {  
                p_layerNGUI_Screen = LayerMask.NameToLayer("NGUI_Screen");
            }
            return p_layerNGUI_Screen;
        }
    }
    public static int layerNGUI_MicroGame{
        get{
            if(p_layerNGUI_MicroGame < 0)
            {  
                p_layerNGUI_MicroGame = LayerMask.NameToLayer("NGUI_MicroGame");
            }
            return p_layerNGUI_MicroGame;
        }
    }
    public static int layerNGUI_Spare1{
        get{
            if(p_layerNGUI_Spare1 < 0)
            {  
                p_layerNGUI_Spare1 = LayerMask.NameToLayer("NGUI_spare1");
            }
            return p_layerNGUI_Spare1;
        }
    }
    public static int layerNGUI_Spare2{
        get{
            if(p_layerNGUI_Spare2 < 0)
            {  
                p_layerNGUI_Spare2 = LayerMask.NameToLayer("NGUI_spare2");
            }
            return p_layerNGUI_Spare2;
        }
    }
    public static int layer3DNGUI{
        get{
            if(p_layer3DNGUI < 0)
            {  
                p_layer3DNGUI = LayerMask.NameToLayer("3DNGUI");
            }
            return p_layer3DNGUI;
        }
    }
    public static int layerVehicle{
        get{
            if(p_layerVehicle < 0)
            {  
                p_layerVehicle = LayerMask.NameToLayer("Vehicle");
            }
            return p_layerVehicle;
        }
    }
    public static long GetTimestamp(){
        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // The cast drops fractional seconds, truncating toward zero.
        return (long)(System.DateTime.UtcNow - start).TotalSeconds;

    }
    /// <summary>
    /// For example, 3725 gives h=1 with 125 left over, then m=2 and s=5, which prints "01:02:05".
    /// Hours above 99 print with more digits, because "00" only sets a minimum width.
    /// </summary>
    public static string TimespanToString(int timespan){
        int h = Mathf.FloorToInt(timespan/3600);
        timespan-= h*3600;
        int m = Mathf.FloorToInt(timespan/60);
        timespan-= m*60;
        int s = timespan;
        return string.Empty+h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }
    
    

}
